/*
 * A modal step shown when someone else is the guard: it sets its titles, marks itself valid and
 * modal, and hides both buttons.
 */
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Profile;
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals
{
    public class GuardSomeoneElseComponentViewModel : ProfileComponentContentBaseViewModel, ICloseGuardAlternativeModal
    {
        protected override async Task Init()
        {
            await base.Init();

            PageTitle = DogsResources.DogProfileModalGuardSomeoneElseTitle;
            PageSubTitle = DogsResources.DogProfileModalGuardSomeoneElseSubTitle;
            // Chained assignments set IsValid and IsModal to true, and set both button flags to
            // false.
            IsValid =
            IsModal = true;
            IsSecondaryButtonVisible =
            IsPrimaryButtonVisible = false;
        }
    }
}
