/*
 * Boots the mobile app and picks its first screen. The constructor synchronously initialises the
 * database and starts the listeners. OnStart then sets the culture and media plugin, chooses the
 * main page (forced-upgrade page, start page, side-menu flyout or error page) and, unless an
 * upgrade page was chosen, creates the background services and announces that the app is opening.
 * The flag recording a failed database initialisation is written in the constructor and read when
 * the start page is chosen. Each resume re-announces opening and retries push registration, and
 * each sleep announces closing.
 */
using AlviVel.Common.Client.IoT;
using AlviVel.Common.Domain;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Interfaces.Storage.Async;
using AlviVel.Common.Localisation.Culture;
using AlviVel.Common.Logging;
using AlviVel.Common.Storage.LiteDB;
using AlviVel.Common.Time;
using AlviVel.Mobile.DataAccess.Config;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.Interfaces.Connections.API;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Facades.Breeds;
using AlviVel.Mobile.UI.PageModels;
using AlviVel.Mobile.UI.PageModels.Menu;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.IoTHub;
using AlviVel.Mobile.UI.Services.Listeners;
using AlviVel.Mobile.UI.Services.Notification.InApp;
using AlviVel.Mobile.UI.Services.Notification.Registration;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.Refresh;
using AlviVel.Mobile.UI.Services.Threading.Background;
using AlviVel.Mobile.UI.Services.UI.TabTracking;
using AlviVel.Mobile.UI.Services.Upgrade;
using AlviVel.Mobile.Utilities.Exceptions;
using AlviVel.Mobile.Utilities.TimeZoneProvider;
using AlviVel.Sdk;
using AlviVel.Xamvvm.Core;
using AlviVel.Xamvvm.Forms;
using Plugin.Media.Abstractions;
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI
{
    using AlviVelException = AlviVel.Mobile.Utilities.Exceptions.AlviVelException;
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlviVelApplication : AlviVelBaseApplication
    {
        #region Keys

        /// <summary>
        /// Each key points at a LiteDB file under the local application data folder, built with a
        /// ten-second TimeSpan by CreateLiteDbConnectionKey.
        /// </summary>
        public static readonly LiteDbConnectionKey OccurrenceStoreKey = CreateLiteDbConnectionKey("occurrences");

        public static readonly LiteDbConnectionKey UploadQueueKey = CreateLiteDbConnectionKey("uploadQueue");

        public static readonly LiteDbConnectionKey PartitionStoreKey = CreateLiteDbConnectionKey("partitionstore");

        #endregion

        #region Statics

        /// <summary>
        /// Static, so it serialises SetUpBackgroundServices across every instance of the
        /// application class, not only this one.
        /// </summary>
        private static readonly object Lock = new object();

        public static bool SuppressDialogs;

        #endregion

        #region Services

        /// <summary>
        /// Lazy defers the service lookup until CurrentTabTrackingService is first read, so loading
        /// this class does not need the service provider to be ready.
        /// </summary>
        private static Lazy<ICurrentTabTrackingService> _lazyCurrentTabTrackingService = new Lazy<ICurrentTabTrackingService>(() => StaticServiceProvider.GetRequiredService<ICurrentTabTrackingService>());

        #endregion

        #region Accessors

        private static string AppDataPath => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

        private static LiteDbConnectionKey CreateLiteDbConnectionKey(string dbName) => new LiteDbConnectionKey(Path.Combine(AppDataPath, dbName), TimeSpan.FromSeconds(10));

        public static ICurrentTabTrackingService CurrentTabTrackingService => _lazyCurrentTabTrackingService.Value;

        #endregion

        #region Fields

        /// <summary>
        /// Set from the thread-pool task in the constructor and read later by SetUpInitialPage.
        /// That task is waited on before the constructor returns, so the value is final by then.
        /// </summary>
        private bool _criticalDatabaseInitFailure;
        private AlviVelIoTHub _iotHubService;
        private BackgroundService _backgroundUploader;
        private IBreedFacade _breedsFacade;

        #endregion

        /// <summary>
        /// XAML is loaded before the database is touched. Listeners start only after the database
        /// initialisation has finished, whether it succeeded or failed.
        /// </summary>
        public AlviVelApplication()
        {
            InitializeComponent();
            _criticalDatabaseInitFailure = false;

            var database = StaticServiceProvider.GetRequiredService<IAlviVelDatabase>();
            // The initialisation runs on the thread pool and is blocked on with Wait, so
            // construction does not continue until Init finishes. A failure is logged and flagged
            // rather than thrown, and it surfaces later as an error page.
            Task.Run(async () =>
            {
                try
                {
                    await database.Init();
                }
                catch (Exception e)
                {
                    _criticalDatabaseInitFailure = true;
                    const string message = "Critical error on initialising database on start";
                    ILogger logger = StaticServiceProvider.GetRequiredService<ILogger>();
                    logger?.Log(LogEntry.Error(this, LogData.Create(e, message)));
                }
            }).Wait();

            StartListeners();
        }

        private void StartListeners()
        {
            var modalListener = StaticServiceProvider.GetRequiredService<IModalConfigurationListener>();
            modalListener?.StartListening();
            var lifecyleListener = StaticServiceProvider.GetRequiredService<IApplicationLifecyleListener>();
            lifecyleListener.StartListening();
        }

        /// <summary>
        /// OnStartInner is awaited after base.OnStart, so the rest of startup runs after the base
        /// class has finished its own start handling.
        /// </summary>
        protected override async void OnStart()
        {
            base.OnStart();

            await OnStartInner();
        }

        /// <summary>
        /// Culture is set first so that pages built by SetUpInitialPage read localised resources.
        /// When an upgrade page is returned, background services and the opening message are
        /// skipped entirely.
        /// </summary>
        private async Task OnStartInner()
        {
            SetUpCulture();
            SetUpMediaPlugin();
            var appNeedsUpgrade = SetUpInitialPage();
            if (!appNeedsUpgrade)
            {
                SetUpBackgroundServices();
                await OnOpen(AppLifecycleMessage.Status.Opening);
            }
        }

        /// <summary>
        /// Extracts user id from the legacy database (V1 & previous V2 installs) and stroes it in the Application State.
        /// If this method detects a pre-existing installation, it will return true to indicate end-user upgrade.
        /// </summary>
        /// <returns>Is user upgrading from V1 (whereby we need to pull in subject Id)</returns>
        private bool CheckIfUserUpgradingFromV1()
        {
            // The legacy database is opened only while UpgradePreviouslyCompleted is false. A
            // found owner fills the four Legacy* state properties and returns true.
            var isUpgradingFromV1 = false;
            var logger = StaticServiceProvider.GetRequiredService<ILogger>();
            try
            {
                logger.Log(LogEntry.Debug(this, "Checking if already upgraded from V1"));
                var applicationState = StaticServiceProvider.GetRequiredService<IApplicationState>();
                if (!applicationState.UpgradePreviouslyCompleted)
                {
                    var sqLiteProvider = StaticServiceProvider.GetRequiredService<ISQLiteProvider>();
                    logger.Log(LogEntry.Debug(this, "Checking for a legacy database"));
                    var legacyDatabase = new AlviVelLegacyDatabase(logger, sqLiteProvider);
                    if (legacyDatabase.HasLegacyDatabase())
                    {
                        logger.Log(LogEntry.Debug(this, "User has a legacy database"));
                        var owner = legacyDatabase.GetOwner();
                        if (owner is not null)
                        {
                            // Guid.Parse throws on a malformed id. The catch below logs that,
                            // wraps it and rethrows, so SetUpInitialPage shows an UnknownError
                            // page.
                            applicationState.LegacyUserId = Guid.Parse(owner.UserId);
                            applicationState.LegacyEmailAddress = owner.Email;
                            applicationState.LegacyFirstName = owner.FirstName;
                            applicationState.LegacyLastName = owner.LastName;
                            logger.Log(LogEntry.Debug(this, $"Legacy User Id found: {applicationState.LegacyUserId}"));
                            isUpgradingFromV1 = true;
                        }
                        else
                        {
                            logger.Log(LogEntry.Warn(this, LogData.Create("Legacy owner could not be found in the database")));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                logger.Log(LogEntry.Error(this, LogData.Create(e)));
                throw new Exception("Error trying to check/load legacy database on start up", e);
            }

            return isUpgradingFromV1;
        }

        /// <summary>
        /// Sets up the initial page to be initially displayed, on a new page stack
        /// </summary>
        /// <returns>true when a special start needs to be done, false when normal boarding procedure is ok</returns>
        private bool SetUpInitialPage()
        {
            // Stays false on every path except an upgrade page being available, including when an
            // exception produces the error page.
            var specialStart = false;
            Page mainPage = null;
            try
            {
                var upgradeService = StaticServiceProvider.GetRequiredService<IForcedUpgradeService>();
                var upgradePageMaybe = upgradeService.GetUpgradePageIfRequired();
                specialStart = upgradePageMaybe.HasValue;
                if (specialStart)
                {
                    mainPage = upgradePageMaybe.Value;
                }
                else
                {
                    // The failure recorded in the constructor is turned into a coded exception
                    // here. The catch below then reports it as DatabaseInitializeFail instead of
                    // UnknownError.
                    if (_criticalDatabaseInitFailure)
                        throw new AlviVelDatabaseException("Database failed to initialise", AlviVelException.ExternalCode.DatabaseInitializeFail);
                    
                    // The returned flag is not used here. The call matters for the Legacy* values
                    // it writes into application state and for the exception it can throw.
                    CheckIfUserUpgradingFromV1();
                    // When not upgrading display the most likely home, sub-page of this start-up page
                    mainPage = GetMainPage();
                }

                // Runs for both the upgrade page and the normal main page. An exception before
                // this line also skips PreloadDynamicLibraries and SetUpTimeZoneProvider.
                mainPage?.SetValue(NavigationPage.BarTextColorProperty, Color.White);
                PreloadDynamicLibraries();
                SetUpTimeZoneProvider();
            }
            catch (Exception err)
            {
                const string message = "Critical error when loading main page on app start";
                var logger = StaticServiceProvider.GetRequiredService<ILogger>();
                logger.Log(LogEntry.Error(this, LogData.Create(err, message)));
                
                var code = AlviVelException.ExternalCode.UnknownError;
                // Only AlviVelDatabaseException carries its own code. Every other failure is
                // reported as UnknownError.
                if (err is AlviVelDatabaseException dbException)
                {
                    code = dbException.Code;
                }
                
                // For example, a database init failure becomes Report(message,
                // (int)DatabaseInitializeFail, false), and a bad legacy user id is reported with
                // UnknownError. The resulting page replaces whatever mainPage held.
                var errorPage = new ErrorPageModel();
                errorPage.Report(message, (int)code, false);
                mainPage = this.GetPageAsNewInstance(errorPage) as ContentPage;
            }
            // Assigned after the try/catch so that exactly one page is installed: upgrade, main or
            // error.
            MainPage = mainPage;
            return specialStart;
        }
        
        /// <summary>
        /// Retrieves the main page from the cache, or loads a new instance from the IOC container
        /// </summary>
        /// <returns>main page</returns>
        private Page GetMainPage()
        {
            // A special start page from the provider takes precedence. Only when it returns null
            // is the side-menu flyout chosen.
            var specialStartPageProvider = StaticServiceProvider.GetRequiredService<ISpecialStartPageProvider>();
            var specialStartPage = specialStartPageProvider.GetStartPage();
            if (specialStartPage is not null)
            {
                return specialStartPage;
            }
            
            var applicationState = StaticServiceProvider.GetRequiredService<IApplicationState>();
            IBasePage<SideMenuFlyoutPageModel> mainMenuPage;
            // Users without dogs get the dog-loading flyout variant. Both variants come from the
            // page cache, so repeated calls reuse the same instance.
            if (!applicationState.HasDogs)
            {
                mainMenuPage = this.GetPageFromCache<SideMenuDogLoadingFlyoutPageModel>();
            }
            else
            {
                mainMenuPage = this.GetPageFromCache<SideMenuFlyoutPageModel>();
            }

            return (Page) mainMenuPage;
        }

        /// <summary>
        /// The Preserve attribute stops the Xamarin linker from stripping this method.
        /// </summary>
        [Xamarin.Forms.Internals.Preserve]
        private void PreloadDynamicLibraries()
        {
            // Fire-and-forget: page selection does not wait for it, and any failure is only
            // logged. Constructing an IoTDevice and calling a member on it forces its type, and
            // the assembly holding it, to load.
            Task.Run(async () =>
                     {
                         try
                         {
                             var alvivelApi = StaticServiceProvider.GetRequiredService<IAlviVelApiService>();
                             await alvivelApi.GetSettings();
                             var device = new IoTDevice(StaticServiceProvider.GetRequiredService<ILogger>());
                             device.GetHashCode();
                         }
                         catch (Exception ex)
                         {
                             var logger = StaticServiceProvider.GetRequiredService<ILogger>();
                             logger.Log(LogEntry.Error(this, LogData.Create(ex, "Error preloading dynamic libraries")));
                         }
                     });
        }

        /// <summary>
        /// Failures are logged and swallowed, so startup continues. If resolution itself threw,
        /// timeZoneProvider is still null when it is logged.
        /// </summary>
        private void SetUpTimeZoneProvider()
        {
            var logger = StaticServiceProvider.GetRequiredService<ILogger>();
            ITimeZoneProvider timeZoneProvider = null;
            try
            {
                timeZoneProvider = StaticServiceProvider.GetRequiredService<ITimeZoneProvider>();
                timeZoneProvider.Init();
                // A fallback is logged at Info level together with the runtime platform.
                if (timeZoneProvider.DidFallback)
                {
                    logger.Log(LogEntry.Info(this, LogData.Create("Fallback to default on ITimeZoneProvider for " + Xamarin.Forms.Device.RuntimePlatform, timeZoneProvider)));
                }
            }
            catch (Exception e)
            {
                logger.Log(LogEntry.Error(this, LogData.Create(e, "Error setting up ITimeZoneProvider on " + Xamarin.Forms.Device.RuntimePlatform, timeZoneProvider)));
            }
        }

        /// <summary>
        /// Shared by start (Opening) and resume (Resuming). The push registration update always
        /// runs, but stale dogs are nudged only once a user id is known.
        /// </summary>
        private async Task OnOpen(AppLifecycleMessage.Status lifeCycleStatus)
        {
            //Do not block this, or main thread can hang
            var messenger = StaticServiceProvider.GetRequiredService<IMessenger>();
            messenger.Send(new AppLifecycleMessage { Result = lifeCycleStatus });
            var state = StaticServiceProvider.GetRequiredService<IApplicationState>();
            var pushRegistrationResilientService = StaticServiceProvider.GetRequiredService<IPushRegistrationUpdaterService>();
            await pushRegistrationResilientService.TryUpdateRegistration();
            if (state.HasUserId)
            {
                await NudgeStaleDogs();
            }
        }

        private async Task NudgeStaleDogs()
        {
            //Do not block this, or main thread can hang
            var controller = StaticServiceProvider.GetRequiredService<IFetchNudgeService>();
            await controller.NudgeStaleDogs();
        }

        /// <summary>
        /// Closing is broadcast before the base sleep handling runs.
        /// </summary>
        protected override void OnSleep()
        {
            var messenger = StaticServiceProvider.GetRequiredService<IMessenger>();
            messenger.Send(new AppLifecycleMessage { Result = AppLifecycleMessage.Status.Closing });
            base.OnSleep();
        }

        /// <summary>
        /// Because OnOpen is awaited first, base.OnResume runs only after push registration and any
        /// nudging have completed.
        /// </summary>
        protected override async void OnResume()
        {
            await OnOpen(AppLifecycleMessage.Status.Resuming);
            base.OnResume();
        }

        /// <summary>
        /// A media plugin failure is logged but does not stop startup.
        /// </summary>
        private void SetUpMediaPlugin()
        {
            try
            {
                var crossMedia = StaticServiceProvider.GetRequiredService<IMedia>();
                crossMedia.Initialize();
            }
            catch (Exception e)
            {
                var logger = StaticServiceProvider.GetRequiredService<ILogger>();
                logger.Log(LogLevel.Error, this, e, "Could not initialise the CrossMedia plugin");
            }
        }

        /// <summary>
        /// All dependencies are resolved before anything is constructed, so a resolution failure
        /// creates none of the three services. The failure is logged, not rethrown.
        /// </summary>
        private void SetUpBackgroundServices()
        {
            lock (Lock)
            {
                try
                {
                    var messenger = StaticServiceProvider.GetRequiredService<IMessenger>();
                    var currentDog = StaticServiceProvider.GetRequiredService<ICurrentChanger<Dog>>();
                    var database = StaticServiceProvider.GetRequiredService<IAlviVelDatabase>();
                    var applicationState = StaticServiceProvider.GetRequiredService<IApplicationState>();
                    var logger = StaticServiceProvider.GetRequiredService<ILogger>();
                    var connectivity = StaticServiceProvider.GetRequiredService<IConnectivity>();
                    var alviVelApiService = StaticServiceProvider.GetRequiredService<IAlviVelApiService>();
                    var valvoLiodk = StaticServiceProvider.GetRequiredService<IValvoLiodk>();
                    var lifeCycle = StaticServiceProvider.GetRequiredService<IAlviVelApplicationLifecycle>();
                    var dogRepository = StaticServiceProvider.GetRequiredService<IAsyncReadableRepository<Dog>>();
                    var mapper = StaticServiceProvider.GetRequiredService<IMap>();
                    var dogRefreshService = StaticServiceProvider.GetRequiredService<IRefreshDogService>();
                    var config = StaticServiceProvider.GetRequiredService<IConfig>();
                    var timeNow = StaticServiceProvider.GetRequiredService<ITimeNow>();
                    // The ??= assignments mean a second call keeps the existing instances rather
                    // than building duplicates. The IoT hub receives its host name from config.
                    _iotHubService ??= new AlviVelIoTHub(lifeCycle, logger, messenger, connectivity, database, applicationState, timeNow, mapper, config.IoTHubHostName);
                    _backgroundUploader ??= new BackgroundService(alviVelApiService, logger, messenger, currentDog, connectivity, database, applicationState, valvoLiodk, lifeCycle, dogRepository, dogRefreshService);
                    _breedsFacade ??= new BreedFacade(alviVelApiService, database, connectivity, logger, messenger, applicationState, mapper);
                }
                catch (Exception e)
                {
                    var logger = StaticServiceProvider.GetRequiredService<ILogger>();
                    logger.Log(LogEntry.Error(this, LogData.Create(e, "Could not initialise Background Services")));
                }
            }
        }

        /// <summary>
        /// Every resource class used by the UI gets the same culture, so localised strings are
        /// looked up in a single language. It runs before any page is created in OnStartInner.
        /// </summary>
        private void SetUpCulture()
        {
            var cultureAccessor = StaticServiceProvider.GetRequiredService<ICultureAccessor>();
            var currentCulture = cultureAccessor.GetCurrentCulture();
            AuthResources.Culture = currentCulture;
            CommonResources.Culture = currentCulture;
            DogsResources.Culture = currentCulture;
            MenuResources.Culture = currentCulture;
            MessagesResources.Culture = currentCulture;
            MonitorResources.Culture = currentCulture;
            OnboardingResources.Culture = currentCulture;
            PackResources.Culture = currentCulture;
            LocationResources.Culture = currentCulture;
            ValidatorResources.Culture = currentCulture;
            MotivationalResources.Culture = currentCulture;
        }
    }
}
