/*
 * Backs a modal shown when a postcode is missing and offers two ways out: close it, or close it
 * and then open the current dog's profile for editing.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Insurance
{
    public class MissingPostcodePageModel : AlviVelPageModel
    {
        private IInsuranceStatusPageModel _parent;
        private readonly IModalService _modalService;
        private readonly IDogProfileLauncher _dogProfileLauncher;

        public MissingPostcodePageModel(IModalService modalService, IDogProfileLauncher dogProfileLauncher)
        {
            _modalService = modalService;
            _dogProfileLauncher = dogProfileLauncher;
            
            EditDogProfileCommand = new BaseCommand(async _ => await EditDogProfile());
            CancelCommand = new BaseCommand(async _ => await CancelInformationCheck());
        }

        public ICommand EditDogProfileCommand { get; }

        /// <summary>
        /// The modal is popped before the profile opens, so the profile page appears in its place
        /// and not underneath it.
        /// </summary>
        private async Task EditDogProfile()
        {
            await _modalService.Pop();
            await _dogProfileLauncher.OpenDogProfileOfCurrentDog();
        }
        
        private async Task CancelInformationCheck() => await _modalService.Pop();
    }
}
