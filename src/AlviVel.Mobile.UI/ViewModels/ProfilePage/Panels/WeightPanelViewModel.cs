/*
 * Panel that shows the dog's weight with its unit and opens a weight editor when tapped. Nearly
 * all injected services are kept only to build a new WeightComponentViewModel on each tap. Adding
 * a dependency to that editor therefore means adding it here and to the call in SelectWeight, in
 * the order of that editor's constructor parameters. DisplayWeight is computed from _dog, so
 * UpdateForDog must run before it is read, and it raises the change notification by hand.
 */
using AlviVel.Common.Algorithms;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Mobile.Connections.API.Award;
using AlviVel.Mobile.Interfaces.Threading;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.PageModels.Dogs.Header;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Maybe;
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals;
using AlviVel.Mobile.Utilities.TimeZoneProvider;
using AlviVel.Mobile.Utilities.Utilities;
using AlviVel.Sdk;
using AlviVel.Xamvvm.Core;
using System.Threading.Tasks;
using System.Windows.Input;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Panels
{
    public class WeightPanelViewModel : ProfilePanelViewModel, IWeightPanelViewModel
    {
        /// <summary>
        /// The same service the base class stores as ProfileComponentService; SelectWeight uses
        /// this field.
        /// </summary>
        private readonly IProfileComponentService _profileComponentService;
        private readonly IMessenger _messenger;
        private readonly IValvoLiodk _sdk;
        private readonly IMap _mapper;
        private readonly ITimeZoneProvider _timeZoneProvider;
        private readonly ITimeNow _timeNow;
        private readonly IPlatformTimeZone _platformTimeZone;
        private readonly ILogger _logger;
        private readonly IModalService _modalService;
        private readonly IApplicationState _applicationState;
        private readonly LifeStageCalculator _lifeStageCalculator;
        private readonly IAwardClientApi _awardClientApi;
        private readonly IDevicePlatformService _devicePlatformService;
        private readonly IMainThreadInvoker _mainThreadInvoker;
        /// <summary>
        /// Set by UpdateForDog; SelectWeight and DisplayWeight both read it.
        /// </summary>
        private Dog _dog;

        public WeightPanelViewModel(
            IProfileComponentService profileComponentService,
            IMessenger messenger,
            IMap mapper,
            ITimeZoneProvider timeZoneProvider,
            ITimeNow timeNow,
            IPlatformTimeZone platformTimeZone,
            ILogger logger,
            IModalService modalService,
            IApplicationState applicationState,
            IValvoLiodk sdk,
            LifeStageCalculator lifeStageCalculator,
            IAwardClientApi awardClientApi,
            IDevicePlatformService devicePlatformService,
            IMainThreadInvoker mainThreadInvoker)
            : base(profileComponentService)
        {
            _profileComponentService = profileComponentService;
            _messenger = messenger;
            _mapper = mapper;
            _timeZoneProvider = timeZoneProvider;
            _timeNow = timeNow;
            _platformTimeZone = platformTimeZone;
            _logger = logger;
            _modalService = modalService;
            _applicationState = applicationState;
            _sdk = sdk;
            _lifeStageCalculator = lifeStageCalculator;
            _awardClientApi = awardClientApi;
            _devicePlatformService = devicePlatformService;
            _mainThreadInvoker = mainThreadInvoker;

            // The bound navigation page is passed through to the editor; SelectWeight also accepts
            // null for it.
            SelectWeightCommand = new BaseCommand<Xamarin.Forms.NavigationPage>(page => SelectWeight(page));
        }

        protected override Task UpdateForDog(Dog dog)
        {
            _dog = dog;

            // DisplayWeight has no setter, so the view is told about the new dog's weight here.
            OnPropertyChanged(nameof(DisplayWeight));

            return Task.CompletedTask;
        }

        private async Task SelectWeight(Xamarin.Forms.NavigationPage page = null)
        {
            // A fresh editor is built on every tap, so no editing state carries over from an
            // earlier edit. The argument order must match WeightComponentViewModel's constructor.
            await _profileComponentService.Edit<WeightComponentViewModel>(_dog, Parent.ToMaybe(), this.ToMaybe<IProfilePanelViewModel>(), new WeightComponentViewModel(_mapper, _sdk, _logger, _timeNow,
                _messenger, _modalService, _awardClientApi, _timeZoneProvider,
                _platformTimeZone, _applicationState, _lifeStageCalculator, _devicePlatformService,
                _mainThreadInvoker), page);
        }

        public override string AutomationId => "WeightPanel";

        public ICommand SelectWeightCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public string DisplayWeight
        {
            get
            {
                // The value is rounded to one decimal, then formatted with "0.0", which always
                // shows exactly one decimal: a weight of 12 displays as "12.0" followed by the
                // unit.
                var weight = WeightHelper.RoundToOneDecimalPlace(_dog.Weight);
                // Only Kilogram gets the kilogram label; every other unit value shows the pound
                // label.
                var units = _dog.WeightUnit_Common == WeightUnit.Kilogram ? Resources.CommonResources.UnitsKilogram : Resources.CommonResources.UnitsPound;
                return $"{weight:0.0} {units}";
            }
        }
    }
}
