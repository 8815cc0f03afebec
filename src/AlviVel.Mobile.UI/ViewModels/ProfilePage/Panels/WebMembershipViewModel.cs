/*
 * Membership panel for a web-managed membership. It shows the benefactor email around the {0} in
 * the portal text. Its button opens the manage-membership URL through the inherited open-URL
 * service, then flags the profile page for refresh.
 */
using AlviVel.Common.Life;
using AlviVel.Mobile.UI.PageModels.Dogs.Header;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Localize.Time;
using AlviVel.Mobile.UI.Services.UI.OpenUrl;
using AlviVel.Xamvvm.Core;
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Panels
{
    public class WebMembershipViewModel : MembershipPresentBaseViewModel
    {
        public WebMembershipViewModel(ILocalisedDateTimeProvider localisedDateTimeProvider, Membership membership, IOpenUrlService openUrlService, DogProfilePageModel dogProfilePageModel)
            : base(localisedDateTimeProvider, membership.StartedOn, openUrlService)
        {
            // Needs a BenefactorBacked origin, or the cast throws InvalidCastException.
            Email = ((MembershipOrigin.BenefactorBacked)membership.Origin).BenefactorEmail;

            PanelButtonClickedCommand = new BaseCommand(async t => await NavigateToPPL(dogProfilePageModel));
        }

        private async Task NavigateToPPL(DogProfilePageModel dogProfilePageModel)
        {
            // The refresh flag is set only after the URL call has been awaited.
            await _openUrlService.AlviVelLifeManageMembership();

            dogProfilePageModel.SetWaitingForRefresh();
        }

        public string Email { get; }
        public string ContentSection1 => ContentText.Split(new[] { "{0}" }, System.StringSplitOptions.None)[0];
        public string ContentSection2 => ContentText.Split(new[] { "{0}" }, System.StringSplitOptions.None)[1];
        /// <summary>
        /// Must contain "{0}": without it, Split returns one element and ContentSection2 is out of
        /// range.
        /// </summary>
        public string ContentText => AlviVelLifeResources.ProfilePagePortalContentText;
    }
}
