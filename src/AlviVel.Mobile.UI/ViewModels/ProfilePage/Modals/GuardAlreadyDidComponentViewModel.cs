/*
 * A modal step shown when the user says they already added a guard: it only displays text and
 * hides both buttons. ShowNextPage moves the flow to LetsGo and closes the modal.
 */
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Xamvvm.Core;
using System.Threading.Tasks;
using AlviVel.Mobile.UI.Resources;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals
{
    public class GuardAlreadyDidComponentViewModel : ProfileComponentContentBaseViewModel, IShowNextProfilePage, ICloseGuardAlternativeModal
    {
        private readonly IModalService _modalService;

        public GuardAlreadyDidComponentViewModel(IModalService modalService)
        {
            _modalService = modalService;
        }

        protected override async Task Init()
        {
            await base.Init();

            PageTitle = DogsResources.DogProfileModalGuardAlreadyDidTitle;
            PageSubTitle = DogsResources.DogProfileModalGuardAlreadyDidSubTitle;
            // Chained assignment: both IsModal and IsValid become true.
            IsValid = 
            IsModal = true;
            // Chained assignment: both button flags become false.
            IsSecondaryButtonVisible = 
            IsPrimaryButtonVisible = false;
        }

        /// <inheritdoc />
        public async Task ShowNextPage(IProfileComponentService profileComponentService)
        {
            await profileComponentService.ShowPage(profileComponentService.GetPageModel<LetsGoComponentViewModel>(), true);
            // The next page is shown before the modal is popped.
            await _modalService.Pop(false);
        }
    }
}
