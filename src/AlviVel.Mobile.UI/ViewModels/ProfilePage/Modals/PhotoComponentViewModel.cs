/*
 * Manages the dog photo step of the profile flow: it takes an image from the camera or gallery,
 * resizes it, holds the bytes, and later writes them to the dog and uploads them. Photo is the one
 * piece of state, and its setter derives HasPhoto, the displayed PhotoSource and whether removal
 * is available. PhotoChanged records that a photo was picked or removed, and MergeChanges acts
 * only when it is set. In Edit mode the upload happens during MergeChanges, while in Onboarding
 * mode MergeChanges only copies the bytes and CreateProfile uploads them afterwards.
 */
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using Plugin.Media.Abstractions;
using AlviVel.Common.Logging;
using AlviVel.Maybe;
using AlviVel.Mobile.DataAccess.Extensions;
using AlviVel.Mobile.Interfaces.Connections.API;
using AlviVel.Mobile.Interfaces.Facades;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.UI.PageModels.Dogs.Header;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Media;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Mobile.Utilities.Exceptions;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals
{
    public class PhotoComponentViewModel : ProfileComponentContentBaseViewModel, IMergeProfileChanges, INotifyProfileChanges, IProfileCreationLogic
    {
        /// <summary>
        /// Target size passed to the resizer for every camera or gallery image.
        /// </summary>
        private const int PhotoHeight = 600;
        private const int PhotoWidth = 600;

        private readonly IMedia _media;
        private readonly IImageResizer _imageResizer;
        private readonly IAlviVelApiService _alviVelApiService;
        private readonly IDogFacade _dogFacade;
        private readonly State.IApplicationState _applicationState;
        private readonly ILogger _logger;
        private readonly IMessenger _messenger;

        public PhotoComponentViewModel(IMedia media, IImageResizer imageResizer, IAlviVelApiService alviVelApiService, IDogFacade dogFacade, State.IApplicationState applicationState, ILogger logger, IMessenger messenger)
        {
            _media = media;
            _imageResizer = imageResizer;
            _alviVelApiService = alviVelApiService;
            _dogFacade = dogFacade;
            _applicationState = applicationState;
            _logger = logger;
            _messenger = messenger;

            RemovePhotoCommand = new BaseCommand(t => RemovePhoto(), CanExecuteRemovePhoto);
            OpenCameraCommand = new BaseCommand(_ => OpenCamera());
            OpenGalleryCommand = new BaseCommand(_ => OpenGallery());
        }

        protected override async Task Init()
        {
            await base.Init();
            // Loading from the dog is skipped when PageModel.HasRestoredConnection is true, so
            // whatever Photo already holds is kept.
            if (!PageModel.HasRestoredConnection)
            {
                Photo = await Dog.GetProfilePhoto();
            }

            // Chosen after the photo is loaded so that HasPhoto reflects the stored photo.
            PageTitle = HasPhoto ? DogsResources.DogProfileModalPhotoTitleChange : DogsResources.DogProfileModalPhotoTitleAdd;

            // Onboarding starts with PhotoChanged true, so MergeChanges copies whatever Photo
            // holds without a fresh pick; a null Photo then clears the dog's photo.
            PhotoChanged = Mode == ProfileComponentMode.Onboarding;

            // This must follow the PhotoChanged assignment, because that setter always sets
            // IsValid to true; Edit mode stays invalid until a pick or removal sets PhotoChanged
            // again.
            if (Mode == ProfileComponentMode.Edit)
            {
                IsValid = false;
            }
        }

        public byte[] Photo
        {
            get => GetField<byte[]>();
            set
            {
                SetField(value);
                // Null and empty arrays both count as no photo, and either one falls back to the
                // bundled placeholder image.
                HasPhoto = Photo is {Length: > 0};
                // The stream factory builds a new MemoryStream over the current Photo each time
                // the image source is read.
                PhotoSource = HasPhoto
                    ? ImageSource.FromStream(() => new MemoryStream(Photo))
                    :  ImageSource.FromFile("Profile/No_Dog_Photo.png"); 
                // Raising CanExecuteChanged lets bound buttons query again after the photo
                // changes, so removal is enabled only while HasPhoto is true.
                OpenCameraCommand.RaiseCanExecuteChanged();
                (RemovePhotoCommand as BaseCommand)?.RaiseCanExecuteChanged();
            }
        }

        public bool PhotoChanged
        {
            get => GetField<bool>();
            set
            {
                SetField(value);
                IsValid = true;
            }
        }

        public bool HasPhoto
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public ImageSource PhotoSource
        {
            get => GetField<ImageSource>();
            set => SetField(value);
        }

        public ICommand RemovePhotoCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public BaseCommand OpenCameraCommand
        {
            get => GetField<BaseCommand>();
            set => SetField(value);
        }

        public ICommand OpenGalleryCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public Task RemovePhoto()
        {
            Photo = null;
            PhotoChanged = true;
            return Task.CompletedTask;
        }

        public async Task OpenCamera()
        {
            // Camera availability and photo capture support are both required; otherwise an alert
            // is shown and IsBusy is never set.
            if (!_media.IsCameraAvailable || !_media.IsTakePhotoSupported)
            {
                await Dialogs.DisplayAlert(
                    DogsResources.DogProfilePickPhotoPageNoCameraTitle,
                    DogsResources.DogProfilePickPhotoPageNoCameraWarning,
                    CommonResources.DialogOk);
                return;
            }

            IsBusy = true;

            try
            {
                // The capture is also saved to the device album.
                var file = await _media.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    DefaultCamera = CameraDevice.Rear,
                    Directory = "AlviVel",
                    Name = "DogPhoto.jpg",
                    SaveToAlbum = true
                });

                await ProcessPhoto(file);
            }
            catch
            {
                // Any exception from capture or from ProcessPhoto becomes this alert.
                await Dialogs.DisplayAlert(
                    DogsResources.DogProfilePickPhotoPageCameraErrorTitle,
                    DogsResources.DogProfilePickPhotoPageCameraError,
                    CommonResources.DialogOk);
            }

            IsBusy = false;
        }
        
        public async Task OpenGallery()
        {
            // IsBusy is set before the support check, so the early return below has to reset it.
            IsBusy = true;
            
            if (!_media.IsPickPhotoSupported)
            {
                await Dialogs.DisplayAlert(
                    DogsResources.DogProfilePickPhotoPageNoGalleryTitle,
                    DogsResources.DogProfilePickPhotoPageNoGalleryWarning,
                    CommonResources.DialogOk);
                IsBusy = false;
                return;
            }

            try
            {
                var file = await _media.PickPhotoAsync();

                await ProcessPhoto(file);
            }
            catch
            {
                await Dialogs.DisplayAlert(
                    DogsResources.DogProfilePickPhotoPageGalleryErrorTitle,
                    DogsResources.DogProfilePickPhotoPageGalleryError,
                    CommonResources.DialogOk);
            }

            IsBusy = false;
        }

        private async Task ProcessPhoto(MediaFile file)
        {
            // A null file means no image came back, and nothing changes.
            if (file != null)
            {
                var resizedPhoto = _imageResizer.Resize(file, PhotoWidth, PhotoHeight);
                // A null from the resizer leaves Photo and PhotoChanged untouched and shows an
                // alert instead.
                if (resizedPhoto != null)
                {
                    Photo = resizedPhoto;
                    PhotoChanged = true;
                }
                else
                {
                    await Dialogs.DisplayAlert(
                        DogsResources.DogProfilePickPhotoUploadFailureContent,
                        DogsResources.DogProfilePickPhotoUploadFailureContent,
                        CommonResources.DialogOk);
                }

                // The media file is disposed once resizing has run, whether or not it succeeded.
                file.Dispose();
            }
        }

        public override void Reset()
        {
            base.Reset();

            // Clearing Photo also resets HasPhoto and shows the placeholder; clearing PhotoChanged
            // afterwards still leaves IsValid true through its setter.
            Photo = null;
            PhotoChanged = false;
        }

        public async Task Notify(IProfileComponentService profileComponentService)
        {
            // The message carries the current bytes with a Saving status before the parent page is
            // updated.
            _messenger.Send(new DogPhotoMessage(profileComponentService.Dog, Photo, DogPhotoMessage.Status.Saving));
            // UpdateProfilePhoto is awaited on the parent DogProfilePageModel through
            // MaybeParent.Do, with the service's dog.
            await profileComponentService.MaybeParent.Do(async (DogProfilePageModel model) =>
                await model.UpdateProfilePhoto(profileComponentService.Dog));
        }

        public async Task MergeChanges(IProfileComponentService profileComponentService)
        {
            if (PhotoChanged)
            {
                if (HasPhoto)
                {
                    // Outside Edit mode no upload happens here; in Edit mode a failed upload
                    // leaves the dog's photo and IsDirty untouched.
                    var photoUploaded = Mode != ProfileComponentMode.Edit || await UploadPhoto(Photo);

                    if (photoUploaded)
                    {
                        profileComponentService.Dog.ProfilePhoto = Photo;
                        profileComponentService.Dog.IsDirty = true;
                    }
                }
                else
                {
                    // Removal clears both the remote photo id and the local bytes.
                    profileComponentService.Dog.ProfilePhotoId = null;
                    profileComponentService.Dog.ProfilePhoto = null;
                    profileComponentService.Dog.IsDirty = true;
                }
            }
        }

        public async Task<bool> UploadPhoto(byte[] photo)
        {
            try
            {
                // Uses the page model's Dog rather than a service's Dog, together with the current
                // user id from application state.
                var dog = await _alviVelApiService.UploadDogPhoto(_applicationState.UserId, Dog.Id,
                    new MemoryStream(photo));

                if (dog != null)
                {
                    // save in cache
                    var photoHelper = new AlviVel.Mobile.DataAccess.Helpers.PhotoHelper();
                    // The bytes are cached under the id returned by the server before that id is
                    // stored on the dog and the dog is saved.
                    await photoHelper.PutLocalPhoto(dog.ProfilePhotoId, photo);

                    // assign remote id
                    Dog.ProfilePhotoId = dog.ProfilePhotoId;
                    await _dogFacade.SaveDog(Dog);

                    return true;
                }

                // A null response is thrown so that it goes through the same catch as API errors:
                // it is logged and reported as false.
                throw new Mobile.Utilities.Exceptions.AlviVelException("Dog object null when uploading photo via API", Mobile.Utilities.Exceptions.AlviVelException.ExternalCode.NotFoundDog);
            }
            catch (System.Exception ex)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(ex)));
                return false;
            }
        }

        public async Task CreateProfile(global::AlviVel.Mobile.UI.Services.Profile.ProfileComponentService profileComponentService)
        {
            // Upload profile photo if given
            var photo = profileComponentService.Dog.ProfilePhoto;

            // Reads the bytes that MergeChanges copied onto the service's dog; the returned bool
            // is discarded, so failures surface only through UploadPhoto's log.
            if (Mode == ProfileComponentMode.Onboarding && photo != null && photo.Length > 0)
            {
                await UploadPhoto(photo);
            }
        }

        public bool CanExecuteRemovePhoto()
        {
            // Evaluated again whenever the Photo setter raises CanExecuteChanged.
            return HasPhoto;
        }
    }
}
