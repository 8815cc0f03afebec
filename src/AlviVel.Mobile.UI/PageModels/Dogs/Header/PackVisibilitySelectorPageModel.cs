/*
 * Drives a modal toggle for whether a dog is visible in its pack, and reports the outcome through
 * the messenger. Init must run before DogStatusText is read, since that text uses the dog's name.
 * Save sends the toggle's current value with Accepted. Cancel sends the value recorded by Init
 * with Restored. Each then pops the modal.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Maybe;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.Messaging;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Header
{
    public class PackVisibilitySelectorPageModel : AlviVelPageModel
    {
        private Dog _dog;

        private readonly IMessenger _messenger;
        private readonly IModalService _modalService;

        /// <summary>
        /// Holds the value set by Init, so Cancel can report it no matter how often the toggle was
        /// flipped.
        /// </summary>
        private bool _initialState;

        public PackVisibilitySelectorPageModel(
            IMessenger messenger,
            IModalService modalService)
        {
            _messenger = messenger;
            _modalService = modalService;
            
            SaveCommand = new BaseCommand(t => SaveState());
            CancelCommand = new BaseCommand(t => Cancel());
            ToggleButtonStatusCommand = new BaseCommand(o => ToggleButtonStatus = !ToggleButtonStatus);
        }

        public void Init(Dog dog, Maybe<bool> overridingInitialState)
        {
            _dog = dog;
            // An override takes priority over the dog's stored IsVisibleInPack. For example,
            // Nothing with IsVisibleInPack true starts the toggle on.
            _initialState = overridingInitialState.HasValue ? overridingInitialState.Value : _dog.IsVisibleInPack;
            ToggleButtonStatus = _initialState;
        }

        /*
         * Data methods
         */

        private async Task SaveState()
        {
            // The message goes out before the pop and carries the toggle's value at the time of
            // saving.
            _messenger.Send(new DogPackVisibilityModalMessage(_dog, ToggleButtonStatus, DogPackVisibilityModalMessage.Status.Accepted));
            await _modalService.Pop(true);
        }

        /*
         * Public properties
         */

        public bool ToggleButtonStatus
        {
            get => GetField<bool>();

            set
            {
                // Both display texts are computed from the toggle, so their change notifications
                // are raised together with it. DogStatusText falls back to the YourDog text when
                // the name is null or empty.
                SetField(value);
                OnPropertyChanged(nameof(DogStatusText));
                OnPropertyChanged(nameof(FooterText));
            }
        }

        /*
         * Displaying text
         */

        public string DogStatusText => string.Format(
            ToggleButtonStatus ? DogsResources.DogProfileVisibilityModalDogIncluded : DogsResources.DogProfileVisibilityModalDogExcluded,
            string.IsNullOrEmpty(_dog.Name) ? DogsResources.YourDog : _dog.Name);

        public string FooterText => ToggleButtonStatus ? DogsResources.DogProfileVisibilityModalFooterIncluded : DogsResources.DogProfileVisibilityModalFooterExcluded;

        public async Task Cancel()
        {
            _messenger.Send(new DogPackVisibilityModalMessage(_dog, _initialState, DogPackVisibilityModalMessage.Status.Restored));
            await _modalService.Pop(true);
        }

        /*
         * Command properties
         */

        public ICommand SaveCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public ICommand ToggleButtonStatusCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }
    }
}
