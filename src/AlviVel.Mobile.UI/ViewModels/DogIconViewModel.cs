using System.Threading.Tasks;
using AlviVel.Common.Identification;
using AlviVel.Common.Logging;
using AlviVel.Mobile.Interfaces.Facades;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;
using Dog = AlviVel.Common.Domain.Dog;

namespace AlviVel.Mobile.UI.ViewModels
{
    /// <summary>
    /// One dog's icon in the dog header: its name and profile photo, read from the local store.
    /// Both are read again when the dog's profile or photo changes.
    /// </summary>
    public class DogIconViewModel : BaseViewModel
    {
        private readonly IDogFacade _dogFacade;
        private readonly IMessenger _messenger;
        private readonly ILogger _logger;
        private string _name;
        private ImageSource _photo;

        public DogIconViewModel(IDogFacade dogFacade, IMessenger messenger, ILogger logger)
        {
            _dogFacade = dogFacade;
            _messenger = messenger;
            _logger = logger;
        }

        public Id<Dog> Id { get; private set; }

        public string Name
        {
            get => _name;
            private set => SetField(ref _name, value);
        }

        public ImageSource Photo
        {
            get => _photo;
            private set => SetField(ref _photo, value);
        }

        public async Task Init(Id<Dog> dogId)
        {
            Id = dogId;

            await Refresh();

            _messenger.Subscribe<DogProfileMessage>(this, async (sender, message) =>
            {
                if (message.Dog != null && message.Dog.Id == Id.AsGuid) await Refresh();
            });
            _messenger.Subscribe<DogPhotoMessage>(this, async (sender, message) =>
            {
                if (message.Dog != null && message.Dog.Id == Id.AsGuid) await Refresh();
            });
        }

        /// <summary>
        /// Stops following changes to the dog, for an icon that is no longer shown.
        /// </summary>
        public void Unsubscribe()
        {
            _messenger.Unsubscribe<DogProfileMessage>(this);
            _messenger.Unsubscribe<DogPhotoMessage>(this);
        }

        private async Task Refresh()
        {
            var dog = await _dogFacade.GetDogByIdFromLocal(Id.AsGuid);

            if (dog == null)
                return;

            Name = dog.Name;
            Photo = await DogProfileImageHelper.LoadAlviVelImageSource(this, dog, _logger);
        }
    }
}
