/*
 * Sets up a profile modal step that shows only a title and subtitle, with both buttons hidden. Its
 * one action is a learn-more command, which opens the join-now page through the modal service.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Mobile.UI.PageModels.Subscription;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Mobile.UI.Views.Library;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals
{
    public class AlviVelLifeComponentViewModel : ProfileComponentContentBaseViewModel
    {
        private Services.Pages.IModalService _modalService;
        
        public ICommand LearnMoreCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }
        
        public AlviVelLifeComponentViewModel(Services.Pages.IModalService modalService)
        {
            _modalService = modalService;
            // The command ignores its parameter and awaits LearnMore, so the join page is pushed
            // every time the command runs.
            LearnMoreCommand = new BaseCommand(async _ => await LearnMore());
        }
        
        protected override async Task Init()
        {
            await base.Init();
            
            PageTitle = DogsResources.DogProfileModalAlviVelLifeTitle;
            PageSubTitle = DogsResources.DogProfileModalAlviVelLifeSubTitle;

            IsSecondaryButtonVisible = false;
            IsPrimaryButtonVisible = false;
        }

        public async Task LearnMore()
        {
            // The callback receives the pushed JoinNowPageModel and passes it this view model
            // through InitFromDogOnboarding; the true argument goes straight to the modal service.
            await _modalService.Push<JoinNowPageModel>(
                async modal =>
                    await modal.InitFromDogOnboarding(this), true);
        }
        
    }
}
