/*
 * Code-behind for a XAML page whose base class is typed with ActivationIncompletePageModel; it
 * adds nothing beyond loading its markup.
 */
using AlviVel.Mobile.UI.PageModels.Dogs.Location.Explanatory;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Location.Explanatory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivationIncompletePage : AlviVelBasePage<ActivationIncompletePageModel>
    {
        public ActivationIncompletePage()
        {
            // Builds the controls declared in the page's XAML, which compilation turns into code
            // ahead of time.
            InitializeComponent();
        }
    }
}
