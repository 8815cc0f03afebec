/*
 * A modal shown when a remote message reports that a dog has moved to a new points tier.
 * Initialise looks the dog up through the SDK's domain store. If the dog is found, it fills the
 * tier banner, a message naming the dog, and the dog's profile image. Closing the modal swallows
 * an ArgumentOutOfRangeException and logs any other exception.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Domain;
using AlviVel.Common.Logging;
using AlviVel.Common.RemoteMessaging.Data;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.RemoteMessage;
using AlviVel.Mobile.UI.ViewModels;
using AlviVel.Sdk;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Life
{
    public class TierChangeNotificationPageModel : RemoteMessageViewModel<TierChangeRemoteMessageData>
    {
        private readonly IValvoLiodk _sdk;
        private readonly IModalService _modalService;

        public TierChangeNotificationPageModel(IValvoLiodk sdk, IModalService modalService)
        {
            _sdk = sdk;
            _modalService = modalService;

            CancelModalCommand = new BaseCommand(_ => CancelModal());
        }

        protected override async Task Initialise(TierChangeRemoteMessageData data)
        {
            // If the dog is not found, the method returns early and Message, NewTier and
            // ProfileImageSource keep their previous or default values.
            var maybeDog = await _sdk.Domain.Get<Dog>(data.DogId);

            if (!maybeDog.HasValue)
                return;

            // The mapped dog supplies both the name for the message and the image for the profile
            // picture.
            var modelDog = MapToModelDog(maybeDog.Value);

            // The banner comes from the tier id in the message data, not from the dog record.
            NewTier = TierBannerViewModel.FromRemoteMessage(data.TierId);

            // The dog's name fills the first placeholder of the PointsMovedTier format string.
            Message = string.Format(DogsResources.PointsMovedTier, modelDog.Name);

            // This page model and its logger are passed to the helper, which loads the dog's
            // profile image.
            ProfileImageSource = await DogProfileImageHelper.LoadAlviVelImageSource(this, modelDog, L);
        }

        public ICommand CancelModalCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }
        public string Message
        {
            get => GetField<string>();
            set => SetField(value);
        }
        public TierBannerViewModel NewTier
        {
            get => GetField<TierBannerViewModel>();
            set => SetField(value);
        }
        public ImageSource ProfileImageSource
        {
            get => GetField<ImageSource>();
            set => SetField(value);
        }

        private async Task CancelModal()
        {
            try
            {
                await _modalService.Pop();
            }
            catch (ArgumentOutOfRangeException) // Stops a crash if the user presses cancel button too quickly. Not a great mechanism
            {
            }
            catch (Exception exception)
            {
                // As on the tariff page, other exceptions are only logged so that closing never
                // faults the command.
                L.Log(LogEntry.Error(this, LogData.Create(exception)));
            }
        }
    }
}
