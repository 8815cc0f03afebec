/*
 * Provides the shared base for the app's page models: it holds the injected services, tracks busy
 * and network state as bindable properties, and offers helpers that subclasses call. The
 * parameterless constructor pulls every dependency from AlviVelIoC and chains to the injecting
 * one. Show attaches a connectivity listener that keeps IsNetworkConnected current, and Hide
 * detaches it, so the two must be called in pairs. Other helpers cover permission requests,
 * navigation-stack checks, starting the legacy activity upload, mapping stored users and dogs to
 * domain objects through the legacy DTOs, showing the error page and turning auth error codes into
 * localised text.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Localisation.Culture;
using AlviVel.Common.Logging;
using AlviVel.Common.Mapping;
using AlviVel.Common.Time;
using AlviVel.Mobile.Converters;
using AlviVel.Mobile.Facades.Breeds;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Pages.Auth;
using AlviVel.Mobile.Pages.Dogs.Activity;
using AlviVel.Mobile.PageModels.Auth;
using AlviVel.Mobile.PageModels.Dogs.Header;
using AlviVel.Mobile.Resources;
using AlviVel.Mobile.Services.API;
using AlviVel.Mobile.Services.Connectivity;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.LegacyIotHub;
using AlviVel.Mobile.Services.State;
using AlviVel.Mobile.Services.UI;
using AlviVel.Mobile.Utilities;
using AlviVel.Mobile.Validators;
using AlviVel.Common.Domain;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Legacy.Client.Auth;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels
{
    /// <summary>
    /// Implements IDisposable with the usual Dispose(bool) pattern, so subclasses can release their
    /// own subscriptions by overriding the virtual overload.
    /// </summary>
    public class AlviVelPageModel : BasePageModel, IDisposable
    {
        private readonly IConnectivity _connectivity;

        private readonly IAlviVelDatabase _alviVelDatabase;

        private readonly ISQLiteProvider _sqlLiteProvider;

        /// <summary>
        /// CheckAndUploadLegacyActivityBlocks starts this uploader only when its Started flag is
        /// false.
        /// </summary>
        private readonly ILegacyIoTHubUploader _legacyIoTHubUploader;

        /// <summary>
        /// Built here from ITimeNow rather than resolved. It is the second step after IMap when
        /// stored records are turned into domain objects.
        /// </summary>
        private readonly LegacyMapper _legacyMapper;

        private readonly IMap _mapper;

        private bool _isBusy;

        public ILogger L { get; }

        public IAlertDialogs Dialogs { get; }


        /// <summary>
        /// Resolved from the container on every read, not cached in this instance.
        /// </summary>
        public DogSelectorPageModel SharedDogSelectorPageModel =>
            AlviVelIoC.Resolve<DogSelectorPageModel>();

        /// <summary>
        /// Used when a page model is created without arguments. Every dependency comes from
        /// AlviVelIoC.
        /// </summary>
        public AlviVelPageModel() : this(
            AlviVelIoC.Resolve<IConnectivity>(),
            AlviVelIoC.Resolve<ILogger>(),
            AlviVelIoC.Resolve<IAlertDialogs>(),
            AlviVelIoC.Resolve<ITimeNow>(),
            AlviVelIoC.Resolve<IAlviVelDatabase>(),
            AlviVelIoC.Resolve<ISQLiteProvider>(),
            AlviVelIoC.Resolve<ILegacyIoTHubUploader>(),
            AlviVelIoC.Resolve<IMap>())
        {
        }

        public AlviVelPageModel(
            IConnectivity connectivity,
            ILogger logger,
            IAlertDialogs alertDialogs,
            ITimeNow timeNow,
            IAlviVelDatabase alviVelDatabase,
            ISQLiteProvider sqlLiteProvider,
            ILegacyIoTHubUploader legacyIoTHubUploader,
            IMap mapper)
        {
            _connectivity = connectivity;

            Dialogs = alertDialogs;

            _alviVelDatabase = alviVelDatabase;

            _sqlLiteProvider = sqlLiteProvider;

            _legacyIoTHubUploader = legacyIoTHubUploader;

            L = logger;

            // InitialIsBusy is set true for every new page model and is kept separately from
            // IsBusy.
            InitialIsBusy = true;

            // Seeded from the current connection so that NetworkConnectionAvailable gives an
            // answer even before Show has attached the listener.
            IsNetworkConnected = _connectivity.IsConnected;

            _mapper = mapper;

            _legacyMapper = new LegacyMapper(timeNow);
        }

        /// <summary>
        /// Each call adds another subscription. Pair every Show with exactly one Hide; otherwise
        /// the handler runs more than once and the connectivity service keeps a reference to this
        /// object.
        /// </summary>
        public virtual void Show()
        {
            AddConnectivityListener();
        }

        public virtual void Hide()
        {
            RemoveConnectivityListener();
        }

        /// <summary>
        /// Reads the cached IsNetworkConnected flag rather than querying the device. When offline,
        /// it shows the offline alert, waits for the alert to close and returns false, so callers
        /// can stop before making a network call.
        /// </summary>
        public async Task<bool> NetworkConnectionAvailable()
        {
            if (IsNetworkConnected == false)
            {
                // Network connection is not available
                await Dialogs.DisplayAlert(
                    CommonResources.OfflineCheckTitle,
                    CommonResources.OfflineCheckContent,
                    CommonResources.NavigationContinue);

                return false;
            }

            return true;
        }

        public ICommand CancelCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        /// <summary>
        /// Uses its own backing field so it can raise PropertyChanged and then IsBusyChanged only
        /// on a real change; setting true twice raises nothing the second time.
        /// </summary>
        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                if (_isBusy != value)
                {
                    _isBusy = value;
                    OnPropertyChanged();
                    OnIsBusyChanged();
                }
            }
        }

        public bool InitialIsBusy
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        /// <summary>
        /// Raised after PropertyChanged, so listeners already see the new IsBusy value.
        /// </summary>
        public event EventHandler IsBusyChanged;

        protected virtual void OnIsBusyChanged()
        {
            IsBusyChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// IsNetworkConnectedChanged fires only when SetField reports that the value changed, so
        /// repeated connectivity events with the same state raise nothing.
        /// </summary>
        public bool IsNetworkConnected
        {
            get => GetField<bool>();

            set
            {
                if (SetField(value))
                {
                    OnIsNetworkConnectedChanged();
                }
            }
        }

        public event EventHandler IsNetworkConnectedChanged;

        protected virtual void OnIsNetworkConnectedChanged()
        {
            IsNetworkConnectedChanged?.Invoke(this, EventArgs.Empty);
        }

        private void AddConnectivityListener()
        {
            // Subscribing before reading IsConnected means a change that arrives between the two
            // steps is still delivered to the handler.
            _connectivity.ConnectivityChanged += OnNetworkConnectivityChanged;
            IsNetworkConnected = _connectivity.IsConnected;
        }

        /// <summary>
        /// Logs the new state at debug level, then updates the flag, which raises
        /// IsNetworkConnectedChanged only when the state differs.
        /// </summary>
        private void OnNetworkConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            if (e.IsConnected == true)
            {
                L.Log(LogEntry.Debug(this, "Network connection: ONLINE"));
            }
            else
            {
                L.Log(LogEntry.Debug(this, "Network connection: OFFLINE"));
            }

            IsNetworkConnected = e.IsConnected;
        }

        private void RemoveConnectivityListener()
        {
            _connectivity.ConnectivityChanged -= OnNetworkConnectivityChanged;
        }

        public bool IsRefreshing
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public ICommand RefreshCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        /// <summary>
        /// The virtual Dispose(bool) is empty here; subclasses override it, for example to
        /// unsubscribe from messages.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Checks the current status first and prompts only when it is not granted. If the request
        /// result has no entry for this permission, the earlier status stands. For Location, a
        /// refusal also shows the Bluetooth permission alert from MonitorResources. Any exception
        /// from the plugin is logged and the method returns false.
        /// </summary>
        public async Task<bool> RequestPermission(Permission permission)
        {
            try
            {
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);

                if (status != PermissionStatus.Granted)
                {
                    var results = await CrossPermissions.Current.RequestPermissionsAsync(permission);
                    if (results.ContainsKey(permission))
                    {
                        status = results[permission];
                    }

                    if (status != PermissionStatus.Granted && permission == Permission.Location)
                    {
                        await Dialogs.DisplayAlert(
                            MonitorResources.BluetoothRequestPermissionTitle,
                            MonitorResources.BluetoothRequestPermissionContent,
                            CommonResources.DialogOk);
                    }
                }

                return status == PermissionStatus.Granted;
            }
            catch (Exception ex)
            {
                L.Log(LogLevel.Error, this, ex, string.Format("Error whilst requesting permission ({0})", permission));
            }

            return false;
        }

        /// <summary>
        /// Only the bottom modal page is examined. The result is true when that page is a
        /// NavigationPage whose current page is PasswordCheckPage, and false for an empty or
        /// missing modal stack.
        /// </summary>
        protected bool HasPasswordCheckPageBeenPushed()
        {
            var modal = Application.Current.MainPage.Navigation?.ModalStack;

            if (modal != null && modal.Count > 0 && modal.First() is NavigationPage)
            {
                var navPage = modal.First() as NavigationPage;

                if (navPage.CurrentPage != null && navPage.CurrentPage is PasswordCheckPage)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Looks only at the root of the main navigation stack, so a DayPage pushed above another
        /// page gives false.
        /// </summary>
        protected bool HasDayViewPageBeenPushed()
        {
            var navigationStack = Application.Current.MainPage.Navigation?.NavigationStack;

            if (navigationStack != null && navigationStack.Count > 0 && navigationStack.First() is DayPage)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Starts the legacy uploader when the upgrade repository reports that no upload has been
        /// attempted and a legacy database is found; an uploader that is already running is left
        /// alone. This method does not record the attempt itself. Failures are logged and swallowed
        /// so callers are not interrupted.
        /// </summary>
        public async Task CheckAndUploadLegacyActivityBlocks()
        {
            try
            {
                // A new wrapper over the SQLite provider is built on each call.
                var legacyDatabase = new AlviVelLegacyDatabase(L, _sqlLiteProvider);
                var uploadAttempted = await _alviVelDatabase.UpgradeRepository.LegacyActivityBlocksUploaded();

                if (uploadAttempted == false && legacyDatabase.HasLegacyDatabase())
                {
                    L.Log(LogLevel.Info, this, "User has a legacy database and has not attempted to check/upload legacy activity blocks");

                    if (_legacyIoTHubUploader.Started == false)
                    {
                        _legacyIoTHubUploader.StartService(legacyDatabase);
                    }
                }
            }
            catch (Exception ex)
            {
                L.Log(LogLevel.Error, this, ex, "Error when trying to check/upload legacy activity blocks");
            }
        }

        /// <summary>
        /// Maps in two steps: the stored user goes through IMap to the legacy DTO, then
        /// LegacyMapper builds the domain User. Any failure in the lookup or either mapping is
        /// logged as a warning and null is returned.
        /// </summary>
        protected async Task<User> GetDomainUserOrNull(Guid userId)
        {
            try
            {
                var user = await _alviVelDatabase.UserRepository.GetUserById(userId);
                var apiUser = _mapper.MapTo<AlviVel.Common.Legacy.DTO.User>(user);
                return _legacyMapper.ToDomainUser(apiUser);
            }
            catch (Exception ex)
            {
                L.Log(LogEntry.Warn(this, LogData.Create("Error mapping to domain user.", ex)));
                return null;
            }
        }

        /// <summary>
        /// Uses the same two-step mapping as GetDomainUserOrNull but has no catch, so mapping
        /// errors reach the caller.
        /// </summary>
        protected Dog GetDomainDog(Models.Dog modelDog)
        {
            var sdkDog = _mapper.MapTo<AlviVel.Common.Legacy.DTO.Dog>(modelDog);
            // A missing LastSettingsChange becomes UtcTime.Undefined before the legacy mapper sees
            // it.
            sdkDog.LastSettingsChange = sdkDog.LastSettingsChange ?? UtcTime.Undefined;
            return _legacyMapper.ToDomainDog(sdkDog);
        }

        /// <summary>
        /// Shows the error page for an unexpected exception. A AlviVel exception reports its own code,
        /// any other exception reports the ExternalCode passed in here.
        ///
        /// In this way we can distinguish which call has caused the issue.
        /// </summary>
        public async Task ReportAndShowErrorPage(Exception unexpected, AlviVelException.ExternalCode extCode)
        {
            // A null exception means nothing went wrong, so callers can call this unconditionally,
            // for example from a finally block. Busy is cleared first, then the push waits 333 ms.
            if (unexpected != null)
            {
                IsBusy = false;
                await Task.Delay(333);

                await this.PushModalPageAsNewInstanceAsync<ErrorPageModel>(
                    m =>
                    {
                        // Example: an IOException passed with CreateUserFailure reports
                        // (int)CreateUserFailure, while an AlviVelException whose Code is
                        // SaveUserFailureExists reports that code instead.
                        int code = (int) extCode;

                        if (unexpected is AlviVelException alviVelEx)
                        {
                            code = (int) alviVelEx.Code;
                        }

                        m.Report(unexpected.Message, code, true);
                    });
            }
        }

        /// <summary>
        /// A null error, or any code not listed, falls through the switch. It is then logged at
        /// error level with the code, description and email address, and the generic fallback text
        /// is returned.
        /// </summary>
        protected string GetLocalisedAuthError(
            AuthError err,
            string emailAddress)
        {
            switch (err?.Code)
            {
                case AuthErrorCode.InvalidResetToken:
                    return AuthResources.IdentityErrorCodeReset;

                case AuthErrorCode.PasswordMismatch:
                    return AuthResources.IdentityErrorPasswordMismatch;

                case AuthErrorCode.LoginAlreadyAssociated:
                    return AuthResources.IdentityErrorLoginAlreadyAssociated;

                case AuthErrorCode.InvalidUserName:
                    return AuthResources.IdentityErrorInvalidUserName;

                case AuthErrorCode.InvalidEmail:
                    return AuthResources.IdentityErrorInvalidEmail;

                case AuthErrorCode.DuplicateUserName:
                    return AuthResources.IdentityErrorDuplicateUserName;

                case AuthErrorCode.DuplicateEmail:
                    return AuthResources.IdentityErrorDuplicateEmail;

                case AuthErrorCode.PasswordTooShort:
                    return AuthResources.IdentityErrorPasswordTooShort;

                case AuthErrorCode.EmailUnconfirmed:
                    return AuthResources.IdentityErrorEmailUnconfirmed;

                // A missing user is reported with the same text as invalid credentials.
                case AuthErrorCode.UserNotFound:
                    return AuthResources.IdentityErrorInvalidCredentials;
            }

            L.Log(
                LogLevel.Error,
                this,
                $"Identity returned unexpected auth error code '{err?.Code}/{err?.Description}' for user: {emailAddress}");

            return AuthResources.IdentityErrorFallback;
        }
    }
}
