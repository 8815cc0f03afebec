/*
 * Lets the user pick or take a dog's profile photo and resizes it to 600 by 600. Depending on
 * uploadToApi, the photo is then either uploaded or only kept in memory. The gallery and camera
 * paths both set IsBusy and hand the media file to ProcessPhoto, which routes it to SetPhotoUpload
 * or SetPhoto and then disposes it. The upload route calls the API, caches the bytes locally under
 * the new photo id, saves the dog, and puts _originalPhoto back on any failure. Both routes end by
 * storing the bytes on the dog and broadcasting a Changed DogPhotoMessage, and Photo drives the
 * bound NoPhoto and PhotoSource values.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Logging;
using AlviVel.Mobile.Extensions;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Resources;
using AlviVel.Mobile.Services.API;
using AlviVel.Mobile.Services.Media;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using AlviVel.Mobile.Utilities;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using AlviVel.Xamvvm.Core;
using AlviVel.Mobile.Facades.Dogs;

namespace AlviVel.Mobile.PageModels.Dogs.Header
{
    public class PickProfilePhotoPageModel : AlviVelPageModel
    {
        /// <summary>
        /// _originalPhoto holds the last loaded photo so that failed uploads can restore it. It
        /// stays null until UpdateProfilePhoto finds a photo.
        /// </summary>
        private byte[] _originalPhoto = null;
        private readonly bool _uploadToApi;
        private readonly Dog _dog;
        /// <summary>
        /// _tempPhoto is shown while a new photo is processed, and in non-upload mode it is also
        /// the initial photo.
        /// </summary>
        private readonly byte[] _tempPhoto;
        private readonly IMedia _media;
        private readonly IAlviVelApiService _api;
        private readonly IDogFacade _dogFacade;
        private readonly IApplicationState _state;
        private readonly IImageResizer _imageResizer;
        private readonly IMessenger _messenger;
        private const int PhotoHeight = 600;
        private const int PhotoWidth = 600;

        /// <summary>
        /// This constructor resolves every service from the container, while the longer overload
        /// takes them directly.
        /// </summary>
        public PickProfilePhotoPageModel(Dog dog, byte[] tempPhoto = null, bool uploadToApi = true) : 
            this(dog, tempPhoto, uploadToApi, 
                AlviVelIoC.Resolve<IApplicationState>(), 
                AlviVelIoC.Resolve<IAlviVelApiService>(), 
                AlviVelIoC.Resolve<IMessenger>(), 
                AlviVelIoC.Resolve<IMedia>(),
                AlviVelIoC.Resolve<IImageResizer>(),
                AlviVelIoC.Resolve<IDogFacade>())
        { }

        public PickProfilePhotoPageModel(Dog dog, byte[] tempPhoto, bool uploadToApi, 
            IApplicationState state, IAlviVelApiService api, IMessenger messenger, IMedia media, IImageResizer resizer, IDogFacade facade)
        {
            _api = api;
            _state = state;
            _media = media;
            _messenger = messenger;
            _imageResizer = resizer;
            _dogFacade = facade;
            _tempPhoto = tempPhoto;
            _dog = dog;
            _uploadToApi = uploadToApi;

            CancelCommand = BaseCommand.FromTask(t => Cancel());
            GalleryCommand = BaseCommand.FromTask(t => OnGallery());
            CameraCommand = BaseCommand.FromTask(t => OnCamera());
        }

        /// <summary>
        /// The checks run in order. A non-empty temp photo wins only in non-upload mode and leaves
        /// _originalPhoto unset. Otherwise nothing loads without a ProfilePhotoId, and the
        /// in-memory ProfilePhoto is preferred over a fetch. For example, uploadToApi false with a
        /// 3-byte temp photo shows those bytes, while an empty temp array falls through to the
        /// dog's photo.
        /// </summary>
        public async Task UpdateProfilePhoto()
        {
            if (!_uploadToApi && _tempPhoto != null && _tempPhoto.Length > 0)
            {
                Photo = _tempPhoto;
                return;
            }
            if (_dog.ProfilePhotoId == null) {
                return;
            }
            if (_dog.ProfilePhoto != null) {
                Photo = _originalPhoto = _dog.ProfilePhoto;
            }
            else {
                // A failed fetch is logged as a warning and leaves both Photo and _originalPhoto
                // unchanged.
                try
                {
                    var bytes = await _dog.GetProfilePhoto();
                    if (bytes != null) {
                        Photo = _originalPhoto = bytes;
                    }
                }
                catch (Exception ex)
                {
                    L.Log(LogEntry.Warn(this, LogData.Create(ex, "Problem setting profile photo from local store on pick photo page")));
                }
            }
        }

        public async Task Cancel()
        {
            // While IsBusy is set the page stays open, and the user is asked to retry later.
            if (IsBusy)
            {
                await Dialogs.DisplayAlert("Saving Photo", "Please wait a few seconds and try again", "OK");
                return;
            }

            try
            {
                await this.PopPageAsync(true);
            }
            catch (Exception e)
            {
                // ignored
            }
        }

        public ICommand GalleryCommand
        {
            get => GetField<ICommand>(nameof(GalleryCommand));
            set => SetField(value, nameof(GalleryCommand));
        }

        public ICommand CameraCommand
        {
            get => GetField<ICommand>(nameof(CameraCommand));
            set => SetField(value, nameof(CameraCommand));
        }

        public byte[] Photo
        {
            get => GetField<byte[]>(nameof(Photo));
            set
            {
                SetField(value, nameof(Photo));
                // NoPhoto and PhotoSource are computed from Photo and have no stored value, so
                // setting Photo raises change notices for them as well.
                this.NotifyPropertyChanged(() => NoPhoto);
                this.NotifyPropertyChanged(() => PhotoSource);
            }
        }
        
        public bool NoPhoto => Photo == null || Photo.Length == 0;

        /// <summary>
        /// Null or empty bytes show the grey.png placeholder. Otherwise each stream request gets a
        /// fresh MemoryStream over the current Photo bytes.
        /// </summary>
        public ImageSource PhotoSource
        {
            get
            {
                if (NoPhoto)
                    return ImageSource.FromFile("grey.png");
                return ImageSource.FromStream(() => new System.IO.MemoryStream(Photo));
            }
        }

        private async Task OnGallery()
        {
            if (!_media.IsPickPhotoSupported)
            {
                await Dialogs.DisplayAlert(DogsResources.PickPhotoPageNoGalleryTitle, DogsResources.PickPhotoPageNoGalleryWarning, CommonResources.DialogOk);
                return;
            }
            IsBusy = true;
            try
            {
                var file = await _media.PickPhotoAsync();
                // If the user cancels, file is null and ProcessPhoto does nothing. An exception from
                // the picker still resets IsBusy.
                await ProcessPhoto(file);
            }
            finally
            {
                IsBusy = false;
            }
        }

        public async Task OnCamera()
        {
            if (!_media.IsCameraAvailable || !_media.IsTakePhotoSupported)
            {
                await Dialogs.DisplayAlert(DogsResources.PickPhotoPageNoCameraTitle, DogsResources.PickPhotoPageNoCameraWarning, CommonResources.DialogOk);
                return;
            }
            IsBusy = true;

            MediaFile file = null;
            try
            {
                // The shot is saved to the album as DogPhoto.jpg in an AlviVel folder, using the
                // rear camera.
                file = await _media.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    Directory = "AlviVel",
                    Name = "DogPhoto.jpg",
                    SaveToAlbum = true,
                    DefaultCamera = CameraDevice.Rear
                });
            }
            catch (Exception)
            {
                //user may have pressed the back button on the camera screen. No photo specified
            }

            // Any error from the camera leaves file null, so ProcessPhoto does nothing. IsBusy is
            // still reset in the finally block.
            try
            {
                await ProcessPhoto(file);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task ProcessPhoto(MediaFile file)
        {
            // A null file means no photo was chosen, and nothing changes.
            if (file != null)
            {
                if (_uploadToApi)
                {
                    await SetPhotoUpload(file);
                }
                else
                {
                    await SetPhoto(file);
                }

                file.Dispose();
            }
        }

        private async Task SetPhoto(MediaFile file)
        {
            // Photo shows _tempPhoto while the resize runs. A null resize result leaves it there
            // and shows the failure alert.
            Photo = _tempPhoto;
            var resizedPhoto = _imageResizer.Resize(file, PhotoHeight, PhotoWidth);
            if (resizedPhoto != null)
            {
                Photo = resizedPhoto;
                _dog.ProfilePhoto = Photo;
                _messenger.Send<DogPhotoMessage>(new DogPhotoMessage(_dog, Photo, DogPhotoMessage.Status.Changed));
            } 
            else
            {
                await Dialogs.DisplayAlert(DogsResources.PickPhotoUploadFailureContent, DogsResources.PickPhotoUploadFailureContent, CommonResources.DialogOk);
            }
        }

        private async Task SetPhotoUpload(MediaFile file)
        {
            // Without a network connection the previous photo is put back and no resize or upload
            // is attempted.
            var networkOk = await NetworkConnectionAvailable();
            if (!networkOk) {
                Photo = _originalPhoto;
                return;
            }
            // The temp photo is shown during the resize and upload. Each failure path below
            // restores _originalPhoto before returning.
            Photo = _tempPhoto;
            var resizedPhoto = _imageResizer.Resize(file, PhotoHeight, PhotoWidth);
            if (resizedPhoto == null)
            {
                Photo = _originalPhoto;
                await Dialogs.DisplayAlert(DogsResources.PickPhotoUploadFailureContent, DogsResources.PickPhotoUploadFailureContent, CommonResources.DialogOk);
                return;
            }
            var success = await UploadPhoto(resizedPhoto);
            if (!success)
            {
                Photo = _originalPhoto;
                await Dialogs.DisplayAlert(DogsResources.PickPhotoUploadFailureTitle, DogsResources.PickPhotoUploadFailureContent, CommonResources.DialogOk);
                return;
            }
            // Photo and the dog's bytes change only after the upload succeeds.
            Photo = resizedPhoto;
            _dog.ProfilePhoto = Photo;
            _messenger.Send<DogPhotoMessage>(new DogPhotoMessage(_dog, Photo, DogPhotoMessage.Status.Changed));
        }

        private async Task<bool> UploadPhoto(byte[] photo)
        {
            try
            {
                // The resized bytes are sent as a new MemoryStream, and the returned dog supplies
                // the new ProfilePhotoId.
                var newDog = await _api.UploadDogPhoto(_state.UserId, _dog.Id, new System.IO.MemoryStream(photo));
                if (newDog != null)
                {
                    var helper = new PhotoHelper();
                    // The order is local cache, then the id on _dog, then the dog save, so the
                    // local photo is already stored under the new id when the saved dog points to
                    // it.
                    await helper.PutLocalPhoto(newDog.ProfilePhotoId, photo);
                    _dog.ProfilePhotoId = newDog.ProfilePhotoId;
                    await _dogFacade.SaveDog(_dog);
                    return true;
                }
                // A null result becomes an exception, so it follows the same log-and-return-false
                // path as an API error.
                throw new AlviVelException("Dog object null when uploading photo via API", AlviVelException.ExternalCode.UploadDogProfilePhoto);
            }
            catch (Exception e)
            {
                L.Log(LogEntry.Error(this, LogData.Create(e)));
            }
            return false;
        }
    }
}
