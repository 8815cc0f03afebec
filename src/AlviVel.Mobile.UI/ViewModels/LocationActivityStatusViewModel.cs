/*
 * Drives a location status banner for one optional location monitor. Init picks a display mode
 * from the monitor's state. For modes that show elapsed time, it also starts a one-second timer
 * whose callback rebuilds Message from the monitor's lost-contact timings or last activity time.
 * OnAppearing restarts that timer, and the help command opens the lost-contact explanation
 * modally. Init must be called first, since the monitor and DisplayMode are only set there.
 */
using AlviVel.Xamvvm.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Location;
using AlviVel.Common.Monitors;
using AlviVel.Common.Time;
using AlviVel.Maybe;
using AlviVel.Mobile.UI.PageModels.Dogs.Location.Explanatory;
using AlviVel.Mobile.UI.Services.Location.TimeLanguage;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.Utilities.Utilities.Interval;

namespace AlviVel.Mobile.UI.ViewModels {
    public class LocationActivityStatusViewModel : BasePageModel, ILocationActivityStatusViewModel {
        public ICommand HelpFixThisCommand { get; set; }

        /// <summary>
        /// LostContact and LastActivityTime show elapsed time, and RecentContact's tick clears a
        /// message left from another mode, so only these need the once-per-second refresh.
        /// </summary>
        private static IEnumerable<DisplayMode> _tickReliantDisplayModes = new[] { DisplayMode.LostContact, DisplayMode.RecentContact, DisplayMode.LastActivityTime };

        /// <summary>
        /// Supplies the current UTC time that each elapsed-time message is measured against.
        /// </summary>
        private readonly ITimeNow _timeNow;
        /// <summary>
        /// Runs SetTickBasedMessage once a second; OnAppearing stops it before starting it again.
        /// </summary>
        private readonly IActionOnInterval _actionOnInterval;
        private readonly ILocationBannerTimeLanguage _locationBannerTimeLanguage;

        /// <summary>
        /// Kept from Init so each tick can read the monitor again.
        /// </summary>
        private Maybe<LocationMonitor> _locationMonitorMaybe;

        public LocationActivityStatusViewModel(ITimeNow timeNow, IActionOnInterval actionOnInterval, IModalService modalService, ILocationBannerTimeLanguage locationBannerTimeLanguage) {
            _timeNow = timeNow;
            _actionOnInterval = actionOnInterval;
            _locationBannerTimeLanguage = locationBannerTimeLanguage;

            // Opens the lost-contact explanation page as a forced modal push; the command
            // parameter is ignored.
            HelpFixThisCommand = new BaseCommand(async o => await modalService.ForcePush<LostContactPageModel>());
            // Starts Message as an empty string rather than null, before any tick has run.
            Message = string.Empty;
        }

        public Task Init(Maybe<LocationMonitor> locationMonitorMaybe) {
            _locationMonitorMaybe = locationMonitorMaybe;

            // The mode is chosen only here; later ticks change Message, not DisplayMode.
            DisplayMode = GetDisplayMode(locationMonitorMaybe);
            // Hidden is not tick-reliant, so a missing monitor starts no timer and Message stays
            // empty.
            if(DisplayModeIsTickReliant(DisplayMode))
                _actionOnInterval.Begin(SetTickBasedMessage, TimeSpan.FromSeconds(1));

            return Task.CompletedTask;
        }

        private static bool DisplayModeIsTickReliant(DisplayMode displayMode) =>
            _tickReliantDisplayModes.Contains(displayMode);

        /// <summary>
        /// Lost contact wins over everything else. Otherwise, a monitor with no LastActivityTime
        /// counts as RecentContact, and one with a LastActivityTime gives LastActivityTime. No
        /// monitor at all gives Hidden.
        /// </summary>
        private DisplayMode GetDisplayMode(Maybe<LocationMonitor> locationMonitorMaybe) {
            return locationMonitorMaybe.SelectOrElse(
                    locationMonitor => {
                        if(locationMonitor.LostContactInfo.IsSomething())
                            return DisplayMode.LostContact;

                        return locationMonitor.LastActivityTime.IsNothing()
                            ? DisplayMode.RecentContact
                            : DisplayMode.LastActivityTime;
                    },
                    () => DisplayMode.Hidden);
        }

        public DisplayMode DisplayMode {
            get => GetField<DisplayMode>();
            set => SetField(value);
        }

        public string Message {
            get => GetField<string>();
            set => SetField(value);
        }

        /// <summary>
        /// Restarts the per-second timer whenever the page appears, for tick-reliant modes. Init also
        /// starts it.
        /// </summary>
        public override void OnAppearing() {
            _actionOnInterval.Stop();
            if(DisplayModeIsTickReliant(DisplayMode))
                _actionOnInterval.Begin(SetTickBasedMessage, TimeSpan.FromSeconds(1));
        }

        /// <summary>
        /// These guards make a tick do nothing when there is no monitor or the current mode needs
        /// no ticks.
        /// </summary>
        private void SetTickBasedMessage() {
            if(_locationMonitorMaybe.IsNothing())
                return;

            if(!DisplayModeIsTickReliant(DisplayMode))
                return;

            var locationMonitor = _locationMonitorMaybe.Value;
            // Text follows the monitor's current state rather than DisplayMode. If contact is lost
            // after Init, the lost-contact wording appears even while the mode still says
            // LastActivityTime.
            Message = locationMonitor.LostContactInfo.IsSomething()
                ? GetLostContactMessage(locationMonitor.ContactTimings.Value)
                :
                locationMonitor.LastActivityTime.HasValue
                    ? GetLastActivityTimeMessage(locationMonitor.LastActivityTime.Value)
                    :
                    string.Empty;
        }

        /// <summary>
        /// Measures from the last message received up to now; the wording comes from the
        /// time-language service.
        /// </summary>
        private string GetLostContactMessage(ContactTimings timings) =>
            _locationBannerTimeLanguage.GetApproximateTimeSinceDeviceLostContact(timings.LastMessageReceivedAt, _timeNow.UtcNow);

        /// <summary>
        /// Measures from the given last activity time up to now.
        /// </summary>
        private string GetLastActivityTimeMessage(UtcTime lastActivityMessage) =>
            _locationBannerTimeLanguage.GetApproximateTimeSinceLastActivityMessage(lastActivityMessage, _timeNow.UtcNow);
    }
}
