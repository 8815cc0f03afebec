/*
 * Code-behind for a compiled-XAML Xamarin.Forms page, typed to FetchDataHasChangedPageModel
 * through the generic base page.
 */
using AlviVel.Mobile.UI.PageModels.Monitor;
using AlviVel.Mobile.UI.Theme;
using AlviVel.Mobile.UI.Views.Library.Navigation;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Monitor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FetchDataHasChangedPage : AlviVelBasePage<FetchDataHasChangedPageModel>
    {
        public FetchDataHasChangedPage()
        {
            // Loads the page's compiled XAML; named elements are unavailable until this call
            // completes.
            this.InitializeComponent();
        }
    }
}
