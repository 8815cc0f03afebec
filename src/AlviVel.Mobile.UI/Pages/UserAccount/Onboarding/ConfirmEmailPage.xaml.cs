/*
 * Code-behind for the email confirmation page that loads its XAML layout and uses the page model's
 * VerifyRequired flag to decide whether the back button may leave the page.
 */
using AlviVel.Mobile.UI.PageModels.UserAccount.Onboarding;
using System;
using Xamarin.Forms;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.Pages.UserAccount.Onboarding
{
    public partial class ConfirmEmailPage : AlviVelBasePage<ConfirmEmailPageModel>
    {
        public ConfirmEmailPage()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            try
            {
                var pageModel = this.GetPageModel();
                // Returning true marks the press as handled, so Xamarin.Forms cancels back
                // navigation while verification is still required.
                return pageModel.VerifyRequired;
            }
            catch (Exception)
            {
                // If reading the page model throws, the page uses the default back behaviour.
                return base.OnBackButtonPressed();
            }
        }
    }
}
