/*
 * Code-behind for a compiled XAML panel whose only logic is loading its markup in the constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Helpers;

namespace AlviVel.Mobile.UI.Views.ProfilePage.Panels
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WeightPanel
    {
        public WeightPanel()
        {
            InitializeComponent();
        }
    }
}
