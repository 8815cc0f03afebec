/*
 * Lets the user pick a dog's profile photo from the gallery or the camera and previews it through
 * Photo. uploadToApi chooses between two modes. In upload mode the image is resized, uploaded,
 * stored locally under the id the API returns, and the dog is saved. In local mode the image is
 * only resized and set on the dog. Both modes send a DogPhotoMessage when they succeed.
 * _originalPhoto is what the preview goes back to when an upload cannot finish. IsBusy is held
 * while a photo is picked and processed, and Cancel refuses to leave while it is set.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Logging;
using AlviVel.Mobile.DataAccess.Extensions;
using AlviVel.Mobile.DataAccess.Helpers;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.Interfaces.Connections.API;
using AlviVel.Mobile.Interfaces.Facades;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Media;
using AlviVel.Mobile.Utilities.Exceptions;
using AlviVel.Xamvvm.Core;
using Plugin.Media.Abstractions;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Header
{
    using AlviVelException = AlviVel.Mobile.Utilities.Exceptions.AlviVelException;

    public class PickProfilePhotoPageModel : AlviVelPageModel
    {
        /// <summary>
        /// This is set only by UpdateProfilePhoto. If no photo was ever loaded it stays null, so
        /// restoring it clears the preview and the grey placeholder shows.
        /// </summary>
        private byte[] _originalPhoto;

        private readonly bool _uploadToApi;
        private readonly Dog _dog;
        /// <summary>
        /// In local mode this is the initial preview, and in both modes it is shown while a new
        /// pick is being resized.
        /// </summary>
        private readonly byte[] _tempPhoto;
        private readonly IMedia _media;
        private readonly IAlviVelApiService _api;
        private readonly IDogFacade _dogFacade;
        private readonly IApplicationState _state;
        private readonly IImageResizer _imageResizer;
        private readonly IMessenger _messenger;
        /// <summary>
        /// The resizer receives these as height first, then width.
        /// </summary>
        private const int PhotoHeight = 600;
        private const int PhotoWidth = 600;

        /// <summary>
        /// Resolves every service from the static provider. By default there is no temporary photo
        /// and upload mode is used.
        /// </summary>
        public PickProfilePhotoPageModel(Dog dog,
            byte[] tempPhoto = null,
            bool uploadToApi = true) : this(dog, tempPhoto, uploadToApi, StaticServiceProvider.GetRequiredService<IApplicationState>(),
            StaticServiceProvider.GetRequiredService<IAlviVelApiService>(),
            StaticServiceProvider.GetRequiredService<IMessenger>(),
            StaticServiceProvider.GetRequiredService<IMedia>(),
            StaticServiceProvider.GetRequiredService<IImageResizer>(),
            StaticServiceProvider.GetRequiredService<IDogFacade>())
        {
        }

        public PickProfilePhotoPageModel(Dog dog,
            byte[] tempPhoto,
            bool uploadToApi,
            IApplicationState state,
            IAlviVelApiService api,
            IMessenger messenger,
            IMedia media,
            IImageResizer resizer,
            IDogFacade facade)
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

            CancelCommand = new BaseCommand(t => Cancel());
            GalleryCommand = new BaseCommand(t => OnGallery());
            CameraCommand = new BaseCommand(t => OnCamera());
        }

        /// <summary>
        /// Sets the starting preview, trying sources in order. In local mode a non-empty temp photo
        /// is used. Otherwise nothing happens if the dog has no ProfilePhotoId. Next comes the
        /// dog's in-memory ProfilePhoto, and last the local store. A failure in the local store is
        /// logged as a warning and leaves Photo unchanged.
        /// </summary>
        public async Task UpdateProfilePhoto()
        {
            if (!_uploadToApi && _tempPhoto != null && _tempPhoto.Length != 0)
            {
                Photo = _tempPhoto;
                return;
            }

            // Without an id, Photo keeps its current value even when _dog.ProfilePhoto holds
            // bytes.
            if (!_dog.ProfilePhotoId.HasValue)
            {
                return;
            }

            if (_dog.ProfilePhoto != null)
            {
                Photo = _originalPhoto = _dog.ProfilePhoto;
            }
            else
            {
                try
                {
                    var localPhoto = await _dog.GetProfilePhoto();
                    if (localPhoto == null)
                    {
                        return;
                    }

                    Photo = _originalPhoto = localPhoto;
                }
                catch (Exception exc)
                {
                    L.Log(LogEntry.Warn(this, LogData.Create(exc, "Problem setting profile photo from local store on pick photo page")));
                }
            }
        }

        /// <summary>
        /// While IsBusy is set, this shows a wait alert and stays on the page. Otherwise it pops
        /// the page, and any exception from the pop is ignored.
        /// </summary>
        public async Task Cancel()
        {
            if (IsBusy)
            {
                await Dialogs.DisplayAlert("Saving Photo", "Please wait a few seconds and try again", "OK");
            }
            else
            {
                try
                {
                    await this.PopPageAsync(animated: true);
                }
                catch
                {
                }
            }
        }

        public ICommand GalleryCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public ICommand CameraCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public byte[] Photo
        {
            get => GetField<byte[]>();
            set
            {
                SetField(value);
                // NoPhoto and PhotoSource are computed from Photo and have no fields of their own,
                // so their changes are raised here.
                NotifyPropertyChanged(() => NoPhoto);
                NotifyPropertyChanged(() => PhotoSource);
            }
        }

        /// <summary>
        /// Null and zero-length arrays both count as no photo.
        /// </summary>
        public bool NoPhoto => Photo == null || Photo.Length == 0;

        public ImageSource PhotoSource
        {
            get
            {
                return NoPhoto
                    ? ImageSource.FromFile("grey.png")
                    : ImageSource.FromStream(() => new MemoryStream(Photo));
            }
        }

        private async Task OnGallery()
        {
            if (!_media.IsPickPhotoSupported)
            {
                await Dialogs.DisplayAlert(DogsResources.DogProfilePickPhotoPageNoGalleryTitle, DogsResources.DogProfilePickPhotoPageNoGalleryWarning, CommonResources.DialogOk);
                return;
            }

            // IsBusy blocks Cancel until processing ends. It is reset even if picking or processing
            // throws.
            IsBusy = true;
            try
            {
                var file = await _media.PickPhotoAsync();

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
                await Dialogs.DisplayAlert(DogsResources.DogProfilePickPhotoPageNoCameraTitle, DogsResources.DogProfilePickPhotoPageNoCameraWarning, CommonResources.DialogOk);
                return;
            }

            IsBusy = true;
            // If TakePhotoAsync throws, file stays null, ProcessPhoto does nothing, and the
            // finally block below still clears IsBusy.
            MediaFile file = null;

            try
            {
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
                //Did not take a photo
            }

            try
            {
                await ProcessPhoto(file);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// A null file, which happens when nothing was picked or taken, leaves everything
        /// unchanged. Otherwise the file goes to the handler for the current mode and is disposed
        /// once that handler returns.
        /// </summary>
        private async Task ProcessPhoto(MediaFile file)
        {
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

        /// <summary>
        /// Handles local mode with no network call. _tempPhoto is shown while the resizer runs.
        /// When resizing returns null, the alert is shown and Photo stays at _tempPhoto.
        /// </summary>
        private async Task SetPhoto(MediaFile file)
        {
            Photo = _tempPhoto;

            var resizedPhoto = _imageResizer.Resize(file,
                PhotoHeight,
                PhotoWidth);

            if (resizedPhoto != null)
            {
                Photo = resizedPhoto;
                _dog.ProfilePhoto = Photo;
                _messenger.Send(new DogPhotoMessage(_dog, Photo,
                    DogPhotoMessage.Status.SetPhoto));
            }
            else
            {
                await Dialogs.DisplayAlert(DogsResources.DogProfilePickPhotoUploadFailureContent,
                    DogsResources.DogProfilePickPhotoUploadFailureContent, CommonResources.DialogOk);
            }
        }

        /// <summary>
        /// There are four outcomes. With no network, the original photo is restored without an
        /// alert. If resizing fails or the upload fails, the original is restored and an alert is
        /// shown. On success, the resized bytes become Photo, are set on the dog and are broadcast.
        /// </summary>
        private async Task SetPhotoUpload(MediaFile file)
        {
            //Just return to original photo if the connection is not available
            if (!await NetworkConnectionAvailable())
            {
                Photo = _originalPhoto;
                return;
            }

            Photo = _tempPhoto;

            //Scale the file
            var resizedPhoto = _imageResizer.Resize(file
                , PhotoHeight
                , PhotoWidth);

            if (resizedPhoto == null)
            {
                Photo = _originalPhoto;
                await Dialogs.DisplayAlert(DogsResources.DogProfilePickPhotoUploadFailureContent,
                    DogsResources.DogProfilePickPhotoUploadFailureContent, CommonResources.DialogOk);
                return;
            }

            //Upload file
            var uploaded = await UploadPhoto(resizedPhoto);

            if (!uploaded)
            {
                Photo = _originalPhoto;
                await Dialogs.DisplayAlert(DogsResources.DogProfilePickPhotoUploadFailureTitle, DogsResources.DogProfilePickPhotoUploadFailureContent, CommonResources.DialogOk);
            }
            else
            {
                Photo = resizedPhoto;
                _dog.ProfilePhoto = Photo;
                _messenger.Send(new DogPhotoMessage(_dog, Photo,DogPhotoMessage.Status.SetPhoto));
            }
        }

        /// <summary>
        /// Returns true only after the API returns a dog, the bytes are stored locally under that
        /// dog's ProfilePhotoId, and the dog is saved with the new id. Every exception is logged
        /// and turned into false.
        /// </summary>
        private async Task<bool> UploadPhoto(byte[] photo)
        {
            try
            {
                var dog = await _api.UploadDogPhoto(_state.UserId, _dog.Id, new MemoryStream(photo));

                if (dog == null)
                {
                    // A null result is thrown as an exception, so it is logged and reported as
                    // false through the same catch as any other API failure.
                    throw new AlviVelException("Dog object null when uploading photo via API", AlviVelException.ExternalCode.InvalidState_DogNull);
                }

                var photos = new PhotoHelper();
                await photos.PutLocalPhoto(dog.ProfilePhotoId, photo);

                // The local copy is written before the dog's id is changed and saved, so the saved
                // id refers to a photo that already exists locally.
                _dog.ProfilePhotoId = dog.ProfilePhotoId;
                await _dogFacade.SaveDog(_dog);
                return true;
            }
            catch (Exception exc)
            {
                L.Log(LogEntry.Error(this, LogData.Create(exc)));
            }

            return false;
        }
    }
}
