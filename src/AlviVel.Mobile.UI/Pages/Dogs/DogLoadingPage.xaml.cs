/*
 * A XAML-compiled page tied to DogLoadingPageModel through the generic base page, with its layout
 * defined in markup.
 */
using AlviVel.Mobile.UI.PageModels.Dogs;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DogLoadingPage : AlviVelBasePage<DogLoadingPageModel>
    {
        public DogLoadingPage()
        {
            // Builds the controls declared in the XAML, so it must run before any code uses them.
            InitializeComponent();
        }
    }
}
