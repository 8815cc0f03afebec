/*
 * Presents an insurance membership through the shared present-membership view model, using its
 * start date, and exposes no panel button action.
 */
using AlviVel.Common.Time;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Localize.Time;
using AlviVel.Mobile.UI.Services.UI.OpenUrl;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Panels
{
    public class InsuranceMembershipViewModel : MembershipPresentBaseViewModel
    {
        public InsuranceMembershipViewModel(ILocalisedDateTimeProvider localisedDateTimeProvider, Date startDate, IOpenUrlService openUrlService) : base(localisedDateTimeProvider, startDate, openUrlService)
        {
            // The command is set to null so this membership offers no button action.
            PanelButtonClickedCommand = null;
        }
    }
}
