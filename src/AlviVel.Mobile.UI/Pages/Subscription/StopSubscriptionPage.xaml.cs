/*
 * Code-behind for the stop-subscription page: it builds its XAML and lets the hardware back button
 * run the page model's cancel command.
 */
using AlviVel.Mobile.UI.PageModels;
using AlviVel.Mobile.UI.PageModels.Subscription;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Subscription
{
    public partial class StopSubscriptionPage : AlviVelBasePage<StopSubscriptionPageModel>, INonDisruptableModal
    {
        public StopSubscriptionPage()
        {
            InitializeComponent();
            IsBackButtonAllowed = true;
        }

        protected override bool OnBackButtonPressed()
        {
            StopSubscriptionPageModel model = PageExtensions.GetPageModel<StopSubscriptionPageModel>(this);
            // Cancel runs before the base handler, and the base result is still returned, so
            // back-press handling continues.
            model.CancelCommand.Execute(null);

            return base.OnBackButtonPressed();
        }
    }
}
