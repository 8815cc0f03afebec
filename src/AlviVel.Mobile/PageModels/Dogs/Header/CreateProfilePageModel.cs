/*
 * Drives the modal create-profile flow. The constructor resets the form with Init, binds the
 * commands, creates the breed and weight selector pages ahead of time through GetPageFromCache,
 * and subscribes handlers for monitor, photo, breed and goal messages. Cancel and Done send a
 * DogProfileMessage with the matching status, close the modal, then call Init so the next opening
 * starts fresh.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Dogs.Header
{
    public class CreateProfilePageModel : ProfileBasePageModel
    {
        public CreateProfilePageModel()
        {
            Init();

            CancelCommand = BaseCommand.FromTask(t => Cancel());
            DoneCommand = BaseCommand.FromTask(t => Done());
            CreateAnotherDogCommand = BaseCommand.FromAction(f => CreateAnotherDog());

            // The breed selector is built with its parameterless constructor, so it starts with no
            // dog and no starting breed.
            this.GetPageFromCache(new BreedSelectorPageModel());
            this.GetPageFromCache(new WeightSelectorPageModel());

            _messenger.Subscribe<MonitorResultMessage>(this, HandleMonitorResultMessage);
            _messenger.Subscribe<DogPhotoMessage>(this, HandleDogPhotoMessage);
            _messenger.Subscribe<DogBreedMessage>(this, HandleDogBreedMessage);
            _messenger.Subscribe<ChangeGoalMessage>(this, HandleChangeGoalMessage);
        }

        public System.Windows.Input.ICommand DoneCommand
        {
            get => GetField<System.Windows.Input.ICommand>();
            set => SetField(value);
        }

        public System.Windows.Input.ICommand CreateAnotherDogCommand
        {
            get => GetField<System.Windows.Input.ICommand>();
            set => SetField(value);
        }

        public async Task Cancel()
        {
            _messenger.Send(new DogProfileMessage(_dog, DogProfileMessage.Status.Cancelled));
            try
            {
                // Init runs only after the modal pops. If popping throws, the exception is
                // swallowed and the form keeps its entries.
                await NavigationExtensions.PopModalPageAsync<CreateProfilePageModel>(this);
                Init();
            }
            catch
            {
                // ignored
            }
        }

        public async Task Done()
        {
            IsBusy = false;
            _messenger.Send(new DogProfileMessage(_dog, DogProfileMessage.Status.Done));
            try
            {
                await NavigationExtensions.PopModalPageAsync<CreateProfilePageModel>(this);
                Init();
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Resets with Init without leaving the modal, then asks the view to scroll back to the top
        /// for the new entry.
        /// </summary>
        public void CreateAnotherDog()
        {
            Init();
            _messenger.Send(new ScrollMessage(ScrollMessage.To.Top));
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
