/*
 * Builds the page for PasswordCheckPageModel by loading its XAML layout, then setting the
 * inherited full-screen overlay flag.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.Pages.Auth
{
    public partial class PasswordCheckPage : OrangeNavWhiteContentBasePage<PageModels.Auth.PasswordCheckPageModel>
    {
        public PasswordCheckPage()
        {
            InitializeComponent();

            HasFullScreenOverlay = true;
        }
    }
}
