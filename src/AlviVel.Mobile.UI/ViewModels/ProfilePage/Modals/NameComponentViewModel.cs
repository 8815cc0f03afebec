/*
 * Edits the dog's name: it trims and validates input, shows a validation message and sets IsValid.
 * In Edit mode it requires a name different from the current one. MergeChanges copies a changed
 * name onto the shared dog and marks it dirty, and Notify broadcasts the new name and refreshes
 * the parent page's dog. Init subscribes to reconnect messages and OnDisappearing unsubscribes.
 */
using System.Threading.Tasks;
using AlviVel.Mobile.UI.PageModels.Dogs.Header;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Mobile.UI.Services.Validators;
using AlviVel.Mobile.UI.Views.Library.Pages;
using AlviVel.Mobile.Messaging;
using AlviVel.Maybe;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals
{
    public class NameComponentViewModel : ProfileComponentContentBaseViewModel, IMergeProfileChanges, INotifyProfileChanges
    {
        private readonly IMessenger _messenger;

        public string WhiteSpaceString { get; } = " ";

        public NameComponentViewModel(IMessenger messenger)
        {
            _messenger = messenger;
        }

        /// <summary>
        /// Clears NameError first so a stale message does not stay after a valid entry.
        /// </summary>
        private bool IsValidDogName()
        {
            NameError = string.Empty;
            var validator = new DogValidator();
            var result = validator.ValidateName(DogName);
            if (!result.IsValid)
                NameError = result.Message;

            return validator.Valid;
        }

        public override async void OnAppearing()
        {
            base.OnAppearing();

            // The short delay lets the page finish appearing before the keyboard flag is set.
            await Task.Delay(10);
            ShowKeyboard = PageModel.ComponentState == ComponentState.Complete;
        }

        public override void OnDisappearing()
        {
            base.OnDisappearing();
            ShowKeyboard = false;
            _messenger.Unsubscribe<ReconnectedMessage>(this);
        }

        private void HandleConnectivityMessage(object sender, ReconnectedMessage message)
        {
            ShowKeyboard = true;
        }

        protected override async Task Init()
        {
            await base.Init();
            _messenger.Subscribe<ReconnectedMessage>(this, HandleConnectivityMessage);

            PageTitle = DogsResources.DogProfileModalNameTitle;

            // After a restored connection the name already typed is kept; otherwise Edit mode
            // pre-fills the current name.
            if (Mode == ProfileComponentMode.Edit && !PageModel.HasRestoredConnection)
            {
                DogName = Dog.Name;
                // Set after DogName, overriding the setter's result, so the unchanged name starts
                // invalid.
                IsValid = false;
            }
        }

        public override void Reset()
        {
            base.Reset();
            DogName = string.Empty;
        }

        public Task Notify(IProfileComponentService profileComponentService)
        {
            _messenger.Send(new DogNameMessage(profileComponentService.Dog, DogName, DogNameMessage.Status.Updated));
            // Pushes the updated dog into the parent model, when one exists, and raises its change
            // notice so the parent view shows the new name.
            profileComponentService.MaybeParent.Do(model =>
            {
                model.Dog = profileComponentService.Dog;
                model.OnPropertyChanged(nameof(model.Dog));
            });

            return Task.CompletedTask;
        }

        public Task MergeChanges(IProfileComponentService profileComponentService)
        {
            if (profileComponentService.Dog.Name != DogName)
            {
                profileComponentService.Dog.Name = DogName;
                profileComponentService.Dog.IsDirty = true;
            }

            return Task.CompletedTask;
        }

        public string DogName
        {
            get => GetField<string>();
            set
            {
                var name = value?.Trim();
                SetField(name);
                var valid = !string.IsNullOrWhiteSpace(name) && IsValidDogName();

                // The condition is PageModel not null and Edit mode together. For example, input "
                // Rex " is stored as "Rex", and in Edit mode it is invalid if the dog is already
                // named "Rex".
                IsValid = PageModel != null && Mode == ProfileComponentMode.Edit ? 
                    valid && name != Dog.Name : 
                    valid;
            }
        }

        public string NameError { get => GetField<string>(); set => SetField(value); }
    }
}
