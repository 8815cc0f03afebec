/*
 * Code-behind for a Xamarin.Forms page whose layout comes entirely from its XAML, compiled at
 * build time.
 */
using AlviVel.Mobile.PageModels.Dogs.Points;
using AlviVel.Mobile.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.Pages.Dogs.Points
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TariffPage
    {
        public TariffPage()
        {
            // Named XAML elements stay null until this call builds the page from markup.
            InitializeComponent();
        }
    }
}
