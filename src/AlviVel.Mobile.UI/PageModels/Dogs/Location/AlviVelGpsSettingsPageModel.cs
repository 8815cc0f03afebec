/*
 * Lets the user pick one of three GPS reporting cadences for a dog and save it as the dog's
 * permanent cadence. Init records the dog and the cadence it had when the page opened, and
 * preselects the matching option. Each tap runs OptionSelected, which enables saving only when the
 * tapped cadence differs from that opening value. Saving sends the cadence to the location API,
 * invalidates the dog monitor cache and closes the modal, while cancel just closes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Location;
using AlviVel.Common.Monitors;
using AlviVel.Mobile.Caching;
using AlviVel.Mobile.Connections.API.Location;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Views.Library;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Location {
    public class AlviVelGpsSettingsPageModel : AlviVelPageModel {
        private readonly IModalService _modalService;
        private readonly ILocationClientApi _locationClientApi;
        private readonly IDogMonitorService _dogMonitorService;

        /// <summary>
        /// Both are set only by Init, which must run before a save or a selection is handled; until
        /// then _dogId is Guid.Empty.
        /// </summary>
        private Guid _dogId;
        private PhoneHomeCadence _phoneHomeCadenceOnOpen;

        public AlviVelGpsSettingsPageModel(IModalService modalService, ILocationClientApi locationClientApi, IDogMonitorService dogMonitorService) {

            _modalService = modalService;
            _locationClientApi = locationClientApi;
            _dogMonitorService = dogMonitorService;

            SaveCommand = new BaseCommand(SaveSelection);
            CancelCommand = new BaseCommand(obj => modalService.Pop(true));

            // A fixed list in display order; Init and the selection check find entries only by
            // their Cadence.
            Options = new List<GpsSettingsOption> {
                new GpsSettingsOption.Economy(),
                new GpsSettingsOption.Standard(),
                new GpsSettingsOption.Urgent()
            };

            OptionSelected = new BaseCommand(ExecuteOptionSelected);
        }

        /// <summary>
        /// Saves SelectedOption rather than the command argument, so whatever the two-way binding
        /// currently holds is sent. The cache is invalidated after the update call so later monitor
        /// reads are not served the old cadence from the cache.
        /// </summary>
        private async Task SaveSelection(object arg) {
            await _locationClientApi.UpdatePermanentCadence(_dogId, SelectedOption.Cadence);

            await _dogMonitorService.InvalidateCache();
            await _modalService.Pop(true);
        }

        private void ExecuteOptionSelected(object option) {
            // Example: if the page opened at Standard, tapping Standard leaves saving disabled,
            // tapping Urgent enables it, and tapping Standard again disables it once more.
            SaveEnabled = ((GpsSettingsOption) option).Cadence != _phoneHomeCadenceOnOpen;
        }

        public void Init(Guid dogId, LocationMonitor locationMonitor) {
            _dogId = dogId;
            _phoneHomeCadenceOnOpen = locationMonitor.PhoneHomeCadence;
            // FirstOrDefault leaves SelectedOption null when the monitor's cadence matches none of
            // the three options.
            SelectedOption = Options.FirstOrDefault(option => option.Cadence == locationMonitor.PhoneHomeCadence);
        }

        public ICommand SaveCommand { get; }
        public ICommand OptionSelected { get; }

        public bool SaveEnabled {
            get => GetField<bool>();
            set => SetField(value);
        }

        public List<GpsSettingsOption> Options { get; }
        
        //Two way bindable so can't be initialised at the start. Must be set at some stage.
        public GpsSettingsOption SelectedOption {
            get => GetField<GpsSettingsOption>();
            set => SetField(value);
        }

        /// <summary>
        /// Ties an option's automation id, localized heading and info text to one fixed cadence;
        /// the subclasses differ only in these values.
        /// </summary>
        public abstract class GpsSettingsOption : Option {
            public abstract PhoneHomeCadence Cadence { get; }
            
            protected GpsSettingsOption(string automationId, string text, string info) : base(automationId, text, info) { }

            public class Economy : GpsSettingsOption {
                public Economy() : base("EconomyOption", LocationResources.AdjustSettingsModalEconomyHeading, LocationResources.AdjustSettingsModalEconomyInfo) { }

                public override PhoneHomeCadence Cadence => PhoneHomeCadence.Economy;
            }

            public class Standard : GpsSettingsOption {

                public Standard() : base("StandardOption", LocationResources.AdjustSettingsModalStandardHeading, LocationResources.AdjustSettingsModalStandardInfo) { }

                public override PhoneHomeCadence Cadence => PhoneHomeCadence.Standard;
            }

            public class Urgent : GpsSettingsOption {

                public Urgent() : base("UrgentOption", LocationResources.AdjustSettingsModalUrgentHeading, LocationResources.AdjustSettingsUrgentInfo) { }

                public override PhoneHomeCadence Cadence => PhoneHomeCadence.Urgent;
            }
        }
    }
}
