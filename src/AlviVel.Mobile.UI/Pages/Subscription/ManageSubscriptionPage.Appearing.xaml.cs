/*
 * Each time the page appears, calls Init on the page model without awaiting it, so subscription
 * data reloads on every visit.
 */
using AlviVel.Mobile.UI.Extensions;
using AlviVel.Mobile.UI.PageModels.Subscription;
using AlviVel.Mobile.Utilities.Constants;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Subscription
{
	public partial class ManageSubscriptionPage : AlviVelBasePage<ManageSubscriptionPageModel>
	{
        #region protected

        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            this.InvalidateData();
        }

        private void InvalidateData()
        {
            // The discard lets the returned task run on its own because OnAppearing is void;
            // faults from Init are not observed here.
            _ = this.GetPageModel<ManageSubscriptionPageModel>().Init();
        }

        #endregion
    }
}
