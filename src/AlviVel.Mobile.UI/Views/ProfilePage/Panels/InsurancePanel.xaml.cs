/*
 * Code-behind for a compiled XAML panel with no logic of its own.
 */
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.ProfilePage.Panels
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InsurancePanel
    {
        public InsurancePanel()
        {
            // Creates the controls declared in the paired XAML markup.
            InitializeComponent();
        }
    }
}
