/*
 * Backs an information-only modal: Init hides both action buttons and marks it valid, and its one
 * action, OurWebsiteCommand, calls the open-URL service's NewStrap.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.UI.OpenUrl;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals
{
    public class DontLoseItComponentViewModel : ProfileComponentContentBaseViewModel
    {
        private readonly IOpenUrlService _openUrlService;
        public DontLoseItComponentViewModel(IOpenUrlService openUrlService)
        {
            _openUrlService = openUrlService;
            OurWebsiteCommand = new BaseCommand(_ => OurWebsiteClick());
        }

        protected override async System.Threading.Tasks.Task Init()
        {
            await base.Init();

            // With both buttons hidden, the website command is the only action left on the page.
            IsPrimaryButtonVisible = IsSecondaryButtonVisible = false;

            PageTitle = DogsResources.DogProfileModalDontLoseItTitle;
            PageSubTitle = DogsResources.DogProfileModalDontLoseItSubTitle;
            IsValid = true;
        }
        
        private async Task OurWebsiteClick()
        {
            await _openUrlService.NewStrap();
        }

        public ICommand OurWebsiteCommand { get; }
    }
}
