/*
 * Membership panel for a subscription managed through the platform store on this device. It shows
 * the benefactor email, with platform-specific text split around its {0} placeholder. Its button
 * opens ManageSubscriptionPageModel as a modal.
 */
using AlviVel.Common.Life;
using AlviVel.Mobile.UI.PageModels.Dogs.Header;
using AlviVel.Mobile.UI.PageModels.Subscription;
using AlviVel.Mobile.UI.Services.Localize.Time;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.UI.OpenUrl;
using AlviVel.Mobile.UI.Utilities;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Panels
{
    public class ThisDeviceSubscriptionViewModel : MembershipPresentBaseViewModel
    {
        public ThisDeviceSubscriptionViewModel(ILocalisedDateTimeProvider localisedDateTimeProvider, IModalService modalService, Membership membership, IOpenUrlService openUrlService, DogProfilePageModel dogProfilePageModel)
            : base(localisedDateTimeProvider, membership.StartedOn, openUrlService)
        {
            // Requires a BenefactorBacked origin; any other origin makes the cast throw.
            Email = ((MembershipOrigin.BenefactorBacked)membership.Origin).BenefactorEmail;

            PanelButtonClickedCommand = new BaseCommand(async commandArg =>
            {
                // The profile page is flagged for refresh only after the modal push has been
                // awaited.
                await modalService.Push<ManageSubscriptionPageModel>(async modal => await modal.Init(), true);
                dogProfilePageModel.SetWaitingForRefresh();
            });
        }

        public string Email { get; }
        public string ContentSection1 => ContentText.Split(new[] { "{0}" }, System.StringSplitOptions.None)[0];
        public string ContentSection2 => ContentText.Split(new[] { "{0}" }, System.StringSplitOptions.None)[1];
        /// <summary>
        /// Chosen by the platform the app is running on. The text must contain "{0}", or
        /// ContentSection2 indexes past the end of the split result.
        /// </summary>
        public string ContentText => PlatformHelper.IsIOS ? Resources.AlviVelLifeResources.ProfilePageKnownAppleId : Resources.AlviVelLifeResources.ProfilePageKnownGoogleAccount;
    }
}
