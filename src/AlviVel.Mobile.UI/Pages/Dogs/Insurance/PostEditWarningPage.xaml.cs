/*
 * Xamarin.Forms page with compiled XAML, tied by its generic base page to
 * PostEditWarningPageModel, adding no behavior beyond loading its markup.
 */
#pragma warning disable CS0108 // Suppress "PageModelChanged hides inherited member 'ContentPage.PageModelChanged" (not an issue due to view model first design)

using AlviVel.Mobile.UI.PageModels.Dogs.Insurance;
using AlviVel.Mobile.UI.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Insurance
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PostEditWarningPage : AlviVelBasePage<PostEditWarningPageModel>
    {
        public PostEditWarningPage()
        {
            // Builds the controls declared in the matching XAML; without this call the page shows
            // nothing.
            InitializeComponent();
        }
    }
}
