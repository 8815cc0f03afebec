/*
 * Panel for a benefactor-backed membership whose subscription platform is passed in. It shows the
 * benefactor email and splits a platform-specific message into the text before and after its {0}
 * placeholder. It also offers a restore command, which asks the purchaser for an earlier purchase.
 * If none comes back it shows an alert; otherwise it asks the parent LifePanelViewModel to
 * refresh. Loading is true only while a restore is in progress.
 */
using AlviVel.Common.Life;
using AlviVel.Common.Shared.Platform;
using AlviVel.Maybe;
using AlviVel.Mobile.Purchasing.InAppPurchase;
using AlviVel.Mobile.UI.PageModels.Dogs.Header;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Localize.Time;
using AlviVel.Mobile.UI.Services.UI.Alerts;
using AlviVel.Mobile.UI.Services.UI.OpenUrl;
using AlviVel.Xamvvm.Core;
using System.Threading.Tasks;
using System.Windows.Input;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Panels
{
    public class OtherDeviceSubscriptionViewModel : MembershipPresentBaseViewModel
    {
        private readonly ApplicationPlatform _platform;
        private readonly ISubscriptionPurchaser _purchaser;
        private readonly LifePanelViewModel _parent;
        private readonly IAlertDialogs _alertDialogs;

        public OtherDeviceSubscriptionViewModel(Membership membership, ILocalisedDateTimeProvider localisedDateTimeProvider, ApplicationPlatform subscriptionOriginPlatform, ISubscriptionPurchaser purchaser, LifePanelViewModel parent, IAlertDialogs alertDialogs, IOpenUrlService openUrlService)
            : base(localisedDateTimeProvider, membership.StartedOn, openUrlService)
        {
            // The constructor requires a BenefactorBacked origin; any other origin type makes this
            // cast throw InvalidCastException.
            Email = ((MembershipOrigin.BenefactorBacked)membership.Origin).BenefactorEmail;
            _platform = subscriptionOriginPlatform;
            _purchaser = purchaser;
            _parent = parent;
            _alertDialogs = alertDialogs;

            RestoreCommand = new BaseCommand(t => RestorePurchases());
        }

        public string Email { get; }
        /// <summary>
        /// The chosen resource text must contain "{0}", or index [1] in ContentSection2 is out of
        /// range. For a text "A {0} B", section 1 is "A " and section 2 is " B".
        /// </summary>
        public string ContentSection1 => ContentText.Split(new[] { "{0}" }, System.StringSplitOptions.None)[0];
        public string ContentSection2 => ContentText.Split(new[] { "{0}" }, System.StringSplitOptions.None)[1];
        /// <summary>
        /// Chosen by the subscription's origin platform passed to the constructor, not by the
        /// device the app runs on.
        /// </summary>
        private string ContentText => IsIos ? AlviVelLifeResources.ProfilePageUnknownAppleId : AlviVelLifeResources.ProfilePageUnknownGoogleAccount;

        public string HintText => IsIos ? AlviVelLifeResources.ProfilePageSignInToManageSubscriptionAppleId : AlviVelLifeResources.ProfilePageSignInToManageSubscriptionGoogleAccount;

        private bool IsIos => _platform == ApplicationPlatform.Ios;

        public ICommand RestoreCommand { get; }

        public bool Loading
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        private async Task RestorePurchases()
        {
            Loading = true;

            try
            {
                Maybe<Models.Purchasing.Purchase> purchase = await _purchaser.RestorePurchase();

                if (purchase.IsNothing())
                {
                    // Loading is cleared before the alert is awaited, so the spinner is not shown
                    // behind the dialog; the finally block clears it again on return.
                    Loading = false;

                    await _alertDialogs.DisplayAlert(
                        AlviVelLifeResources.RestoreFailedAlertTitle,
                        AlviVelLifeResources.RestoreFailedAlertText,
                        AlviVelLifeResources.RestoreFailedAlertAcknowledgement);

                    return;
                }

                // Refresh runs only when a purchase came back. An exception here or in
                // RestorePurchase still reaches finally, which clears Loading.
                await _parent.Refresh();
            }
            finally
            {
                Loading = false;
            }
        }
    }
}
