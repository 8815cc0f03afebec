using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Mobile.UI.Services.Menu;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Insurance
{
    /// <summary>
    /// Warns a policy holder that changing details may change the policy. Once understood, the
    /// warning closes and the dog's profile or the user's profile opens for editing.
    /// </summary>
    public class PreEditWarningPageModel : AlviVelPageModel
    {
        private readonly IModalService _modalService;
        private readonly IDogProfileLauncher _dogProfileLauncher;
        private readonly IUserProfileLauncher _userProfileLauncher;
        private bool _isUpdatingDog;

        public PreEditWarningPageModel(IModalService modalService, IDogProfileLauncher dogProfileLauncher, IUserProfileLauncher userProfileLauncher)
        {
            _modalService = modalService;
            _dogProfileLauncher = dogProfileLauncher;
            _userProfileLauncher = userProfileLauncher;

            UnderstandCommand = new BaseCommand(async _ => await Understand());
            CancelCommand = new BaseCommand(async _ => await _modalService.Pop());
        }

        /// <summary>
        /// isUpdatingDog chooses the dog's details over the user's. The policy wording is not shown
        /// here; the warning text refers the owner to it.
        /// </summary>
        public void Init(bool isUpdatingDog, Uri fullPolicyWording)
        {
            _isUpdatingDog = isUpdatingDog;
        }

        public ICommand UnderstandCommand { get; }

        private async Task Understand()
        {
            await _modalService.Pop();

            if (_isUpdatingDog)
            {
                await _dogProfileLauncher.OpenDogProfileOfCurrentDog();
            }
            else
            {
                await _userProfileLauncher.OpenUserProfile();
            }
        }
    }
}
