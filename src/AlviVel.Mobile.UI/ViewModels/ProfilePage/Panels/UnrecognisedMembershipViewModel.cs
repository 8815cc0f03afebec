/*
 * A profile-page panel view model that adds no behaviour of its own: its constructor passes the
 * date provider, start date and URL service straight to the base class.
 */
using AlviVel.Mobile.UI.Services.Localize.Time;
using AlviVel.Common.Time;
using AlviVel.Mobile.UI.Services.UI.OpenUrl;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Panels
{
    public class UnrecognisedMembershipViewModel : MembershipPresentBaseViewModel
    {
        public UnrecognisedMembershipViewModel(ILocalisedDateTimeProvider localisedDateTimeProvider, 
            Date startDate, IOpenUrlService openUrlService) : base(localisedDateTimeProvider, startDate, openUrlService)
        {
        }
    }
}
