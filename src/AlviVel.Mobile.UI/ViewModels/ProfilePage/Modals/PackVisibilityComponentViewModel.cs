/*
 * Sets whether the dog is visible in the pack with a toggle. Any toggle makes the page valid. In
 * Edit mode it starts invalid, so saving needs a toggle. The status and footer texts follow the
 * toggle. MergeChanges writes a changed value to the shared dog and marks it dirty. Notify
 * broadcasts the value. SetDefault marks the dog visible during onboarding.
 */
using System.Threading.Tasks;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.UI.PageModels.Dogs.Header;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Maybe;
using AlviVel.Xamvvm.Core;
using System.Windows.Input;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals
{
    public class PackVisibilityComponentViewModel : ProfileComponentContentBaseViewModel, IMergeProfileChanges, INotifyProfileChanges, ISetOnboardingProfileDefaults
    {
        private readonly IMessenger _messenger;

        public PackVisibilityComponentViewModel(IMessenger messenger)
        {
            _messenger = messenger;
            ToggleButtonStatusCommand = new BaseCommand(o =>
            {
                IsValid = true;
                ToggleButtonStatus = !ToggleButtonStatus;
            });
        }

        protected override async Task Init()
        {
            await base.Init();

            PageTitle = DogsResources.DogProfileVisibilityModalHeading;
            PageSubTitle = DogsResources.DogProfileVisibilityModalSubheading;
            IsValid = Mode != ProfileComponentMode.Edit;

            // After a restored connection the current toggle is kept instead of reloading the
            // dog's stored value.
            if (!PageModel.HasRestoredConnection)
            {
                ToggleButtonStatus = Dog.IsVisibleInPack;
            }
        }

        public string DogStatusText => string.Format(ToggleButtonStatus ?
            DogsResources.DogProfileVisibilityModalDogIncluded :
            DogsResources.DogProfileVisibilityModalDogExcluded, (string.IsNullOrEmpty(Dog.Name) ? DogsResources.YourDog : Dog.Name));

        public string FooterText => ToggleButtonStatus ?
            DogsResources.DogProfileVisibilityModalFooterIncluded :
            DogsResources.DogProfileVisibilityModalFooterExcluded;

        public override void Reset()
        {
            base.Reset();
            ToggleButtonStatus = false;
        }

        public Task Notify(IProfileComponentService profileComponentService)
        {
            _messenger.Send(new DogPackVisibilityModalMessage(profileComponentService.Dog, ToggleButtonStatus, DogPackVisibilityModalMessage.Status.Updated));
            return Task.CompletedTask;
        }

        public Task MergeChanges(IProfileComponentService profileComponentService)
        {
            if (profileComponentService.Dog.IsVisibleInPack != ToggleButtonStatus)
            {
                profileComponentService.Dog.IsVisibleInPack = ToggleButtonStatus;
                profileComponentService.Dog.IsDirty = true;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Raises change for both derived texts, which have no setters of their own.
        /// </summary>
        public bool ToggleButtonStatus { get => GetField<bool>(); set => SetField(value, () => ToggleButtonStatus, () => DogStatusText, () => FooterText); }

        public ICommand ToggleButtonStatusCommand { get => GetField<ICommand>(); set => SetField(value); }

        public Task SetDefault(IProfileComponentService profileComponentService)
        {
            // Dog is defaulted to visible in pack on dog onboarding
            profileComponentService.Dog.IsVisibleInPack = true;
            return Task.CompletedTask;
        }
    }
}
