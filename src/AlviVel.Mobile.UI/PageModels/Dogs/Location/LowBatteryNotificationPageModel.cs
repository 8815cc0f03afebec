/*
 * Low-battery notification modal for a dog. Initialise loads the dog, then tries the monitor API.
 * When that returns a location monitor, the text shows that monitor's battery fraction; otherwise
 * it falls back to the low-battery threshold carried in the message. IsValid asks the location API
 * whether the dog's monitor still requires charging, so the notification counts as valid only
 * while charging is needed. Dismiss closes the modal.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Domain;
using AlviVel.Common.Monitors;
using AlviVel.Common.RemoteMessaging.Data;
using AlviVel.Mobile.Connections.API.Location;
using AlviVel.Mobile.Connections.API.Monitors;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.RemoteMessage;
using AlviVel.Sdk;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Location {
    public class LowBatteryNotificationPageModel : RemoteMessageViewModel<LowBatteryRemoteMessageData>, INonDisruptableModal {
        private readonly IValvoLiodk _sdk;
        private readonly ILocationClientApi _locationClientApi;
        private readonly IMonitorClientApi _monitorClientApi;

        public LowBatteryNotificationPageModel(IModalService modalService, IValvoLiodk sdk, ILocationClientApi locationClientApi, IMonitorClientApi monitorClientApi) {
            _sdk = sdk;
            _locationClientApi = locationClientApi;
            _monitorClientApi = monitorClientApi;

            DismissCommand = new BaseCommand(async delegate {
                await modalService.Pop(true);
            });
        }

        /// <summary>
        /// If the dog cannot be found, Dog and Info stay null, and IsValid will then return
        /// false.
        /// </summary>
        protected override async Task Initialise(LowBatteryRemoteMessageData data) {
            var maybeDog = await _sdk.Domain.Get<Dog>(data.DogId);
            if (!maybeDog.HasValue) return;

            Dog = maybeDog.Value;

            // load battery info
            var dogMonitor = await _monitorClientApi.GetMonitor(data.DogId);

            // Every condition must hold for the exact level to be chosen; a failed call or a
            // missing or non-location monitor selects the fallback.
            if(dogMonitor.Succeeded && dogMonitor.Data.HasValue && dogMonitor.Data.Value.HasValue &&
               dogMonitor.Data.Value.Value.Monitor is LocationMonitor locationMonitor) {
                
                // we've actually got exact battery info
                Info = new InfoSection.KnownExactBatteryLevel(Dog.Name, locationMonitor.BatteryInfo.Value.BatteryLevelFraction);

            } else {
                Info = new InfoSection.UnknownBatteryLevel(Dog.Name, data.LowBatteryLevel);
            }
        }
        
        public InfoSection Info {
            get => GetField<InfoSection>();
            set => SetField(value);
        }

        public ICommand DismissCommand { get; }

        public Dog Dog {
            get => GetField<Dog>();
            private set => SetField(value);
        }

        public override async Task<bool> IsValid() {
            // Without a loaded dog there is no id to query, so the check ends before any network
            // call.
            if (Dog == null) return false;
            var batteryResult = await _locationClientApi.MonitorRequiresCharging(Dog.Id);

            // A failed call or an empty result counts as false, the same as a false reply.
            return batteryResult.Succeeded && batteryResult.Data.HasValue && batteryResult.Data.Value;
        }
        
        /// <summary>
        /// Holds a resource format string and its arguments for the view to fill in; the arguments
        /// are always the dog name followed by a battery number. The private constructor means only
        /// the two nested classes can derive from it.
        /// </summary>
        public abstract class InfoSection {
            public string FormatString { get; }
            public List<object> FormatStringArgs { get; }

            private InfoSection(string formatString, List<object> formatStringArgs) {
                FormatString = formatString;
                FormatStringArgs = formatStringArgs;
            }

            public class KnownExactBatteryLevel : InfoSection {
                /// <summary>
                /// The second argument is the monitor's current level as a fraction.
                /// </summary>
                public KnownExactBatteryLevel(string dogName, double currentBatteryLevel) : base(LocationResources.LowBatteryNotificationSubheadingKnownBatteryLevel, new List<object>() { dogName, currentBatteryLevel }) { }
            }

            public class UnknownBatteryLevel : InfoSection {
                /// <summary>
                /// The second argument is the threshold from the message, not a measured level.
                /// </summary>
                public UnknownBatteryLevel(string dogName, double lowBatteryThreshold) : base(LocationResources.LowBatteryNotificationSubheadingUnknownBatteryLevel, new List<object>() { dogName, lowBatteryThreshold }) { }
            }
        }
    }

}
