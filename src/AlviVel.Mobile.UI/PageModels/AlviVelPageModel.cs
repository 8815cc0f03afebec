/*
 * Base page model that pages build on. When built without arguments it resolves its services
 * through StaticServiceProvider. It holds busy and network-connected state, each raising its own
 * change event next to property-change notification, and offers helpers for offline prompts,
 * side-menu requests, navigation-stack checks, and dog and user mapping. Show registers the page
 * as active with the navigation helper and subscribes to connectivity changes, and Hide reverses
 * both, so the two are expected to alternate. Connection state is seeded in the constructor,
 * re-read on each Show, and then kept current by the connectivity event.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Domain;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Logging;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.UI.Pages.Dogs.Activity;
using AlviVel.Mobile.UI.Pages.UserAccount.Auth;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Mobile.UI.Services.UI.Alerts;
using AlviVel.Mobile.UI.Services.UI.OpenUrl;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;
using Dog = AlviVel.Mobile.Models.Dog;
using User = AlviVel.Common.Domain.User;

namespace AlviVel.Mobile.UI.PageModels
{
    public class AlviVelPageModel : BasePageModel, IDisposable
    {
        /// <summary>
        /// Parameterless constructor resolves all eight dependencies from StaticServiceProvider and
        /// chains to the injecting constructor, so both paths share the same initialization.
        /// </summary>
        public AlviVelPageModel() :
            this(
                StaticServiceProvider.GetRequiredService<IMap>(),
                StaticServiceProvider.GetRequiredService<ILogger>(),
                StaticServiceProvider.GetRequiredService<IMessenger>(),
                StaticServiceProvider.GetRequiredService<IAlertDialogs>(),
                StaticServiceProvider.GetRequiredService<IConnectivity>(),
                StaticServiceProvider.GetRequiredService<IOpenUrlService>(),
                StaticServiceProvider.GetRequiredService<IAlviVelDatabase>(),
                StaticServiceProvider.GetRequiredService<INavigationStateHelper>())
        {
        }

        public AlviVelPageModel(IMap mapper, ILogger logger, IMessenger messenger, IAlertDialogs alertDialogs, IConnectivity connectivity, IOpenUrlService openUrlService, IAlviVelDatabase alviVelDatabase, INavigationStateHelper navigationStateHelper)
        {
            L = logger;
            _mapper = mapper;
            _messenger = messenger;

            Dialogs = alertDialogs;
            _connectivity = connectivity;
            _openUrlService = openUrlService;
            _alviVelDatabase = alviVelDatabase;
            _navigationStateHelper = navigationStateHelper;

            // Seeds connection state before any listener exists, so bindings read a real value
            // even if Show is never called.
            IsNetworkConnected = _connectivity.IsConnected;
            
            // The command ignores its parameter and only broadcasts a side-menu request through
            // the messenger.
            OpenMenuCommand = new BaseCommand((obj) => SendMenuMessage());
        }

        public virtual void Show()
        {
            _navigationStateHelper.AddAsActiveView(this);
            
            // Subscribing also re-reads IsConnected, which picks up any connection change that
            // happened while the page was hidden and unsubscribed.
            AddConnectivityListener();
        }

        // Provide a generic implementation for SideMenuMessage delegation that all tab pages can use
        private void SendMenuMessage()
        {
            _messenger.Send(new SideMenuMessage(SideMenuMessage.Status.Requested));
        }

        public virtual void Hide()
        {
            _navigationStateHelper.RemoveFromActiveViews(this);
            
            RemoveConnectivityListener();
        }
 
        /// <summary>
        /// Returns false after showing the offline alert, or true at once when connected, so
        /// callers can await it as a guard before network work.
        /// </summary>
        public async Task<bool> NetworkConnectionAvailable()
        {
            if (IsNetworkConnected == false)
            {
                await Dialogs.DisplayAlert(
                    CommonResources.OfflineCheckTitle,
                    CommonResources.OfflineCheckContent,
                    CommonResources.NavigationContinue);
                return false;
            }

            return true;
        }

        #region ICommand

        public ICommand CancelCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        #endregion

        #region IsBusy

        bool _isBusy;

        public bool IsBusy
        {
            get => _isBusy;

            set
            {
                // Assigning the current value again raises neither PropertyChanged nor
                // IsBusyChanged.
                if (_isBusy != value)
                {
                    _isBusy = value;

                    OnPropertyChanged();
                    OnIsBusyChanged();
                }
            }
        }

        public event EventHandler IsBusyChanged;

        protected virtual void OnIsBusyChanged() => IsBusyChanged?.Invoke(this, EventArgs.Empty);

        #endregion

        #region IsNetworkConnected

        public bool IsNetworkConnected
        {
            get => GetField<bool>();
            set
            {
                // The extra event fires only when SetField returns true, so it follows SetField's
                // own change detection.
                if (SetField(value))
                    OnIsNetworkConnectedChanged();
            }
        }

        public event EventHandler IsNetworkConnectedChanged;

        protected virtual void OnIsNetworkConnectedChanged() =>
            IsNetworkConnectedChanged?.Invoke(this, EventArgs.Empty);

        #endregion

        #region Event handling

        private void AddConnectivityListener()
        {
            // Each call adds one more subscription, so calling Show twice without Hide makes the
            // handler run twice per connectivity change.
            _connectivity.ConnectivityChanged += OnNetworkConnectivityChanged;
            IsNetworkConnected = _connectivity.IsConnected;
        }

        private void OnNetworkConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            if (e.IsConnected)
            {
                L.Log(LogEntry.Debug(this, "Network connection: ONLINE"));
            }
            else
            {
                L.Log(LogEntry.Debug(this, "Network connection: OFFLINE"));
            }

            // Goes through the property setter rather than the backing field, so listeners are
            // notified through the same path as any other assignment.
            IsNetworkConnected = e.IsConnected;
        }

        private void RemoveConnectivityListener()
        {
            _connectivity.ConnectivityChanged -= OnNetworkConnectivityChanged;
        }

        #endregion

        #region ICommand

        public ICommand RefreshCommand {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public ICommand OpenMenuCommand { get;}

        #endregion

        #region IDisposable

        /// <summary>
        /// Standard dispose pattern: the virtual overload does the work and finalization is
        /// suppressed afterwards.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // Subclasses should override this, and remember to call base.Dispose(disposing)
        protected virtual void Dispose(bool disposing)
        {
        }

        #endregion

        protected bool HasPasswordCheckPageBeenPushed()
        {
            // Only the first entry of the modal stack is checked, and it counts only when it is a
            // NavigationPage whose current page is a PasswordCheckPage; for example, a stack of
            // [NavigationPage showing PasswordCheckPage, another page] gives true, while a bare
            // PasswordCheckPage at index 0 gives false.
            var topScreen = Application.Current.MainPage.Navigation?.ModalStack;
            if (topScreen != null && topScreen.Count > 0)
            {
                var topScreenValue = topScreen[0];
                if (topScreenValue is NavigationPage navPage)
                {
                    if (navPage.CurrentPage != null && navPage.CurrentPage is PasswordCheckPage)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        protected bool HasDayViewPageBeenPushed()
        {
            // Checks the first entry of the main page's navigation stack, so true means a DayPage
            // sits at index 0, not that it is the page currently shown.
            var navStack  = Xamarin.Forms.Application.Current.MainPage.Navigation?.NavigationStack;
            if (navStack != null && navStack.Count > 0)
            {
                var topScreenValue = navStack[0];
                if (topScreenValue is DayPage)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets a domain user. Will return null if error encountered while retrieving and mapping the domian user from database.
        /// </summary>
        /// <param name="userId"></param>
        /// <returns>A domain user, or null if error was encountered.</returns>
        protected async Task<User> GetDomainUserOrNull(Guid userId)
        {
            // Any exception from the repository lookup or from mapping is logged as a warning and
            // turned into null, so callers must handle a null user.
            try
            {
                var userModel = await _alviVelDatabase.UserRepository.GetUserById(userId);
                return _mapper.MapTo<AlviVel.Common.Domain.User>(userModel);
            }
            catch (Exception e)
            {
                L.Log(LogEntry.Warn(this, LogData.Create("Error mapping to domain user.", e)));
                return null;
            }
        }

        protected Common.Legacy.DTO.Dog MapToDtoDog(Common.Domain.Dog domainDog)
        {
            // The domain dog reaches the DTO in two steps, first through the mobile model Dog, so
            // the DTO mapping reuses the model-dog conversion.
            var modelDog = MapToModelDog(domainDog);

            return _mapper.MapTo<Common.Legacy.DTO.Dog>(modelDog);
        }

        protected Mobile.Models.Dog MapToModelDog(Common.Domain.Dog domainDog)
        {
            // The conversion is delegated to DomainMappingHelper with this instance's mapper.
            return DomainMappingHelper.DomainDogToModelDog(_mapper, domainDog);
        }

        protected Common.Domain.Dog MapToDomainDog(Dog modelDog)
        {
            // Dog here is the alias for AlviVel.Mobile.Models.Dog declared in the using
            // directives.
            return _mapper.MapTo<Common.Domain.Dog>(modelDog);
        }

        public ILogger L { get; }
        public IAlertDialogs Dialogs { get; }
        /// <summary>
        /// This class only stores the flag and never reads it.
        /// </summary>
        public bool UseNavigationAnimation { get; set; }

        /// <summary>
        /// These three services are protected so subclasses can use them directly. The remaining
        /// services are private and are reached only through this class's helpers.
        /// </summary>
        protected readonly IMap _mapper;
        protected readonly IOpenUrlService _openUrlService;
        protected readonly IMessenger _messenger;

        private readonly IConnectivity _connectivity;
        private readonly IAlviVelDatabase _alviVelDatabase;
        private readonly INavigationStateHelper _navigationStateHelper;
    }
}
