/*
 * Code-behind for a ComponentPage whose XAML is compiled at build time; its constructor only loads
 * that markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.UI.PageModels.Dogs.Insurance;
using AlviVel.Mobile.UI.Views.Library.Pages;

namespace AlviVel.Mobile.UI.Pages.Dogs.Insurance
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InsuranceComponentPage : ComponentPage
    {
        public InsuranceComponentPage()
        {
            // Builds the controls declared in the XAML, so the page has no content without this
            // call.
            InitializeComponent();
        }
    }
}
