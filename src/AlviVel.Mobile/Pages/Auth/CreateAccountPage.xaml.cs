/*
 * Create-account page code-behind that loads its XAML, turns on a full-screen overlay, and lets
 * its page model decide whether the hardware back button is blocked.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.CodeDom.Compiler;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.Pages.Auth
{
    public partial class CreateAccountPage : OrangeNavWhiteContentBasePage<PageModels.Auth.CreateAccountPageModel>
	{
        public CreateAccountPage()
		{
			InitializeComponent();
            HasFullScreenOverlay = true;
		}

        protected override bool OnBackButtonPressed()
        {
            try
            {
                // Returning true marks the press as handled, so back navigation is cancelled while
                // VerifyRequired is true.
                return this.GetPageModel().VerifyRequired;
            }
            catch
            {
                // If getting the page model or reading the flag throws, the default back behaviour
                // applies.
                return base.OnBackButtonPressed();
            }
        }
    }
}
