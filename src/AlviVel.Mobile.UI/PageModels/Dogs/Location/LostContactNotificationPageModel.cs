/*
 * Notification modal for a dog that has lost contact. Initialise loads the dog named in the
 * message. IsValid rechecks the monitor and stays true only while it is a location monitor
 * carrying lost-contact info. The help command swaps this modal for the lost-contact help page.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Domain;
using AlviVel.Common.RemoteMessaging.Data;
using AlviVel.Mobile.Caching;
using AlviVel.Mobile.UI.PageModels.Dogs.Location.Explanatory;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.RemoteMessage;
using AlviVel.Sdk;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Location {
    public class LostContactNotificationPageModel : RemoteMessageViewModel<LostContactRemoteMessageData>, INonDisruptableModal {
        private readonly IValvoLiodk _sdk;
        private IDogMonitorService _dogMonitorService;

        private Guid dogId;

        public LostContactNotificationPageModel(IModalService modalService, IValvoLiodk sdk, IDogMonitorService dogMonitorService) {
            _sdk = sdk;
            _dogMonitorService = dogMonitorService;

            HelpCommand = new BaseCommand(
                async delegate {
                    await modalService.Pop(true);
                    // This modal is popped first, so the help page replaces it rather than
                    // stacking above it.
                    await modalService.Push<LostContactPageModel>(null, true);
                });

            DismissCommand = new BaseCommand(async delegate {
                await modalService.Pop(true);
            });
        }

        protected override async Task Initialise(LostContactRemoteMessageData data) {
            var maybeDog = await _sdk.Domain.Get<Dog>(data.DogId);
            // An unknown dog leaves Dog null and dogId at Guid.Empty.
            if (!maybeDog.HasValue) return;

            Dog = maybeDog.Value;
            this.dogId = maybeDog.Value.Id;
        }

        public ICommand DismissCommand { get; }

        public ICommand HelpCommand { get; }

        public Dog Dog {
            get => GetField<Dog>();
            set => SetField<Dog>(value);
        }

        public override async Task<bool> IsValid() {
            // All four checks must pass; a failed call, no monitor, a monitor of another type or a
            // missing LostContactInfo each yields false.
            var monitorResult = await _dogMonitorService.GetMonitorFresh(dogId);

            return monitorResult.Succeeded && monitorResult.Data.Value.HasValue &&
                   monitorResult.Data.Value.Value.Monitor is Common.Monitors.LocationMonitor locationMonitor &&
                   locationMonitor.LostContactInfo.HasValue;
        }
    }
}
