/*
 * Boots the mobile app: the constructor fills the IoC container, initialises the local database
 * synchronously, builds and registers the SDK, and installs the page factory, while OnStart later
 * sets the culture, picks the first page and starts background services. The flag
 * _criticalDatabaseInitFailure carries a constructor failure forward to SetUpInitialPage, which
 * then shows an error page instead of the normal flow. Whether an upgrade is forced decides
 * whether background services and the start trigger run at all. Resume and sleep raise
 * ApplicationLifecycleStatusChanged and send an AppLifecycleMessage, and resume and start also run
 * an awards trigger for every dog once a user id exists.
 */
using AlviVel.Common.Basic;
using AlviVel.Common.Client;
using AlviVel.Common.Client.Auth;
using AlviVel.Common.Client.Entities;
using AlviVel.Common.Client.Interfaces;
using AlviVel.Common.DataSync;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Facade;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Interfaces.Storage.Async;
using AlviVel.Common.Localisation.Culture;
using AlviVel.Common.State;
using AlviVel.Common.Storage.LiteDB;
using AlviVel.Common.Support;
using AlviVel.Common.Support.AppVersioning;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Time;
using AlviVel.Common.Timezone;
using AlviVel.Maybe;
using AlviVel.Mobile.Controls;
using AlviVel.Mobile.Database.Domain;
using AlviVel.Mobile.Facades.Activity;
using AlviVel.Mobile.Facades.Breeds;
using AlviVel.Mobile.Facades.Dogs;
using AlviVel.Mobile.Facades.Monitor;
using AlviVel.Mobile.Facades.User;
using AlviVel.Mobile.Helpers;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.PageModels;
using AlviVel.Mobile.PageModels.Auth;
using AlviVel.Mobile.PageModels.Dogs;
using AlviVel.Mobile.PageModels.Dogs.Activity;
using AlviVel.Mobile.PageModels.Dogs.Badges;
using AlviVel.Mobile.PageModels.Dogs.Food;
using AlviVel.Mobile.PageModels.Dogs.Header;
using AlviVel.Mobile.PageModels.Dogs.Points;
using AlviVel.Mobile.PageModels.Dogs.Weight;
using AlviVel.Mobile.PageModels.Dogs.Weight.IdealWeight;
using AlviVel.Mobile.PageModels.Menu;
using AlviVel.Mobile.PageModels.Messages;
using AlviVel.Mobile.PageModels.Onboarding;
using AlviVel.Mobile.PageModels.Pack;
using AlviVel.Mobile.PageModels.Pals;
using AlviVel.Mobile.Resources;
using AlviVel.Mobile.Services;
using AlviVel.Mobile.Services.API;
using AlviVel.Mobile.Services.Auth;
using AlviVel.Mobile.Services.Awards.Triggers;
using AlviVel.Mobile.Services.Background;
using AlviVel.Mobile.Services.Config;
using AlviVel.Mobile.Services.Connectivity;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.IoTHub;
using AlviVel.Mobile.Services.Localize;
using AlviVel.Mobile.Services.Localize.Time;
using AlviVel.Mobile.Services.Logger;
using AlviVel.Mobile.Services.Messages;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.Resources;
using AlviVel.Mobile.Services.State;
using AlviVel.Mobile.Services.TimeZoneProvider;
using AlviVel.Mobile.Services.UI;
using AlviVel.Sdk;
using AlviVel.Sdk.Configuration;
using AlviVel.Sdk.SdkContainer;
using Plugin.Media;
using Plugin.Media.Abstractions;
using SemVersion;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;
using AlviVel.Xamvvm.Core;
using AlviVel.Xamvvm.Forms;
using Application = Xamarin.Forms.Application;
using ILogger = AlviVel.Common.Logging.ILogger;
using LogData = AlviVel.Common.Logging.LogData;
using LogEntry = AlviVel.Common.Logging.LogEntry;
using LogLevel = AlviVel.Common.Logging.LogLevel;
using NavigationPage = Xamarin.Forms.NavigationPage;
using SignInModalPageModel = AlviVel.Mobile.PageModels.Auth.SignInModalPageModel;
using WelcomePageModel = AlviVel.Mobile.PageModels.Onboarding.WelcomePageModel;
using WelcomeNavigationPageModel = AlviVel.Mobile.PageModels.Onboarding.WelcomeNavigationPageModel;
using BodyConditionManagerPageModel = AlviVel.Mobile.PageModels.Dogs.Weight.IdealWeight.BodyConditionManagerPageModel;

namespace AlviVel.Mobile
{
    public partial class AlviVelApplication : AlviVelBaseApplication, IFormsApplicationLifecycle
    {
        /// <summary>
        /// The three keys are built once, when the class is first used, and are passed to the SDK
        /// builder in SetUpSdk for its upload queue, occurrence storage and partition store.
        /// </summary>
        public static readonly LiteDbConnectionKey OccurrenceStoreKey = CreateLiteDbConnectionKey("occurrences");
        public static readonly LiteDbConnectionKey UploadQueueKey = CreateLiteDbConnectionKey("uploadQueue");
        public static readonly LiteDbConnectionKey PartitionStoreKey = CreateLiteDbConnectionKey("partitionstore");
        /// <summary>
        /// Static, so one lock is shared by every instance; SetUpBackgroundServices holds it so
        /// that concurrent calls cannot both see a null field and build the same service twice.
        /// </summary>
        private static readonly object Lock = new object();

        /// <summary>
        /// Set in the constructor when database Init or SetUpSdk throws, and read by
        /// SetUpInitialPage to turn the normal start into the error page.
        /// </summary>
        private bool _criticalDatabaseInitFailure;
        /// <summary>
        /// These three fields hold the objects built in SetUpBackgroundServices; their null checks
        /// there keep a second call from building new ones.
        /// </summary>
        private AlviVelIoTHub _iotHubService;
        private BackgroundService _backgroundUploader;
        private IBreedFacade _breedsFacade;
#pragma warning disable RCS1059 // Avoid locking on publicly accessible instance.
        /// <summary>
        /// Process-wide mutable settings: the first tab is selected, dialogs are not suppressed and
        /// the dog activity tab starts at its root.
        /// </summary>
        public static int SelectedTabIndex = 0;
        public static bool SuppressDialogs = false;
        public static bool IsDogActivityTabAtRoot = true;
#pragma warning restore RCS1059 // Avoid locking on publicly accessible instance.

        /// <summary>
        /// OnOpen raises this for Started and Resumed and OnSleep raises it for Sleep, each time
        /// before the matching AppLifecycleMessage is sent.
        /// </summary>
        public event EventHandler<FormsApplicationLifecycleEventArgs> ApplicationLifecycleStatusChanged;

        /// <summary>
        /// Only registers and builds; no page is chosen until OnStart calls SetUpInitialPage, by
        /// which point the view factory must already be installed.
        /// </summary>
        public AlviVelApplication()
        {
            InitializeComponent();

            RegisterLifecycleHelpers();
            RegisterProviders();
            RegisterFacades();
            RegisterSharedPageModels();

            try
            {
                _criticalDatabaseInitFailure = false;

                var database = AlviVelIoC.Resolve<IAlviVelDatabase>();
                // Init runs on a thread-pool thread while the constructor blocks until it
                // finishes; a failure surfaces from Wait as an AggregateException and lands in the
                // catch below.
                Task.Run(() => database.Init()).Wait();

                // The SDK is registered only when database init succeeds. After a failure,
                // resolving IValvoLiodk in AppNeedsForceUpgrade happens outside that method's
                // try, so the exception reaches SetUpInitialPage's catch and the error page is
                // shown.
                SetUpSdk();
            }
            catch (Exception ex)
            {
                // The constructor carries on instead of rethrowing, so the view factory is still
                // installed and SetUpInitialPage can build an error page; the null-conditional
                // skips logging if no logger resolves.
                _criticalDatabaseInitFailure = true;
                var message = "Critical error on initialising database on start";
                AlviVelIoC.Resolve<ILogger>()?.Log(LogEntry.Error(this, LogData.Create(ex, message)));
            }

            // Outside the try, so pages can be created even after a database or SDK failure.
            SetUpViewFactory();
        }

        /// <summary>
        /// base.OnStart runs before any setup; because the method is async void, the caller of
        /// OnStart does not wait for OnStartInner to finish.
        /// </summary>
        protected override async void OnStart()
        {
            base.OnStart();
            await OnStartInner();
        }

        /// <summary>
        /// Culture is set before SetUpInitialPage builds any page, so resource strings read while
        /// pages are constructed already use the SDK culture.
        /// </summary>
        private async Task OnStartInner()
        {
            SetUpCulture();
            SetUpMediaPlugin();
            // True only when the upgrade check asked for it; the error path reports false unless
            // the check had already returned true, so background services still start after most
            // start-up errors.
            var needsUpgrade = SetUpInitialPage();

            if (!needsUpgrade)
            {
                // Skipped when an upgrade is forced, so the upgrade page is shown with no
                // background work and no start trigger running.
                SetUpBackgroundServices();
                await OnOpen<AppStartTrigger>(FormsApplicationLifecycleStatus.Started, AppLifecycleMessage.Status.Start);
            }
        }

        private void SetUpViewFactory()
        {
#pragma warning disable RCS1021 // Convert lambda expression body to expression body.
            // Each registration below maps a container page model to the pages it wraps; the
            // lambdas are deferred, so no page is built at registration time.
            var factory = new XamvvmFormsFactory(this, 50);

            //each tab in a tabbed page has a different instance that need to be cached individually   
            factory.RegisterNavigationPage<PageModels.Dogs.Activity.NavigationPageModel>(() => this.GetPageFromCache<PageModels.Dogs.Activity.HistoryPageModel>()); 
            // Each tab's navigation page model gets its own root page type, so every tab keeps its
            // own navigation stack.
            factory.RegisterNavigationPage<PageModels.Dogs.Food.NavigationPageModel>(() => this.GetPageFromCache<FoodPageModel>());
            factory.RegisterNavigationPage<PageModels.Dogs.Weight.NavigationPageModel>(() => this.GetPageFromCache<PageModels.Dogs.Weight.HistoryPageModel>());
            factory.RegisterNavigationPage<PageModels.Dogs.Badges.NavigationPageModel>(() => this.GetPageFromCache<BadgesAlbumPageModel>());
            factory.RegisterNavigationPage<PageModels.Dogs.Points.NavigationPageModel>(() => this.GetPageFromCache<PointsPageModel>());
            factory.RegisterNavigationPage<PageModels.Messages.NavigationPageModel>(() => this.GetPageFromCache<MessagesPageModel>());
            factory.RegisterNavigationPage<PageModels.Pals.NavigationPageModel>(() => this.GetPageFromCache<PalsPageModel>());
            factory.RegisterNavigationPage<PageModels.Pack.NavigationPageModel>(() => this.GetPageFromCache<PackPageModel>());
            factory.RegisterNavigationPage<PageModels.Dogs.DogLoadingNavigationPageModel>(() => this.GetPageFromCache<DogLoadingPageModel>());
            factory.RegisterNavigationPage<PageModels.HomeNavigationPageModel>(() => this.GetPageFromCache<DogSplitViewPageModel>());

            //Register MasterDetailPage
            factory.RegisterMasterDetail<SideMenuDogLoadingNavigationPageModel>(
                () => this.GetPageFromCache<SideMenuPageModel>(), 
                () => this.GetPageFromCache<DogLoadingNavigationPageModel>());
            // This and the registration above pair the same side menu with different second pages:
            // DogLoadingNavigationPageModel when the user has no dogs and HomeNavigationPageModel
            // otherwise, matching the choice made in GetMainPage.
            factory.RegisterMasterDetail<SideMenuNavigationPageModel>(
                () => this.GetPageFromCache<SideMenuPageModel>(), 
                () => this.GetPageFromCache<HomeNavigationPageModel>());
            // Nested inside HomeNavigationPageModel, this split view pairs TopSectionPageModel
            // with the tabbed section page, whose tabs use the navigation registrations above.
            factory.RegisterMasterDetail<DogSplitViewPageModel>(
                () => this.GetPageFromCache<TopSectionPageModel>(), 
                () => this.GetPageFromCache<PageModels.Dogs.SectionTabbedPageModel>());
            factory.RegisterNavigationPage<PageModels.Onboarding.WelcomeNavigationPageModel>(() => this.GetPageFromCache<WelcomePageModel>());
            factory.RegisterNavigationPage<PageModels.Auth.PasswordCheckNavigationPageModel>(() => this.GetPageFromCache<PasswordCheckPageModel>());
            factory.RegisterNavigationPage<PageModels.Onboarding.AboutMeNavigationPageModel>(() => this.GetPageFromCache<PageModels.Onboarding.AboutMePageModel>());
            factory.RegisterNavigationPage<PageModels.Onboarding.MarketingConsentNavigationPageModel>(() => this.GetPageFromCache<PageModels.Onboarding.MarketingConsentPageModel>());
            factory.RegisterNavigationPage<AlviVel.Mobile.PageModels.Dogs.Header.CreateProfileNavigationPageModel>(() => this.GetPageFromCache<AlviVel.Mobile.PageModels.Dogs.Header.CreateProfilePageModel>());
            factory.RegisterNavigationPage<AlviVel.Mobile.PageModels.Dogs.Header.EditProfileNavigationPageModel>(() => this.GetPageFromCache<AlviVel.Mobile.PageModels.Dogs.Header.EditProfilePageModel>());
            factory.RegisterNavigationPage<AlviVel.Mobile.PageModels.Dogs.Header.WeightSelectorNavigationPageModel>(() => this.GetPageFromCache<AlviVel.Mobile.PageModels.Dogs.Header.WeightSelectorPageModel>());
            factory.RegisterNavigationPage<AlviVel.Mobile.PageModels.Dogs.Weight.IdealWeight.IdealWeightNavigationPageModel>(() => this.GetPageFromCache<AlviVel.Mobile.PageModels.Dogs.Weight.IdealWeight.ConsultVetPageModel>());
            factory.RegisterNavigationPage<WeightChangeWarningNavigationPageModel>(() => this.GetPageFromCache<WeightChangeWarningPageModel>());
            factory.RegisterNavigationPage<AlviVel.Mobile.PageModels.Auth.SignInModalNavigationPageModel>(() => this.GetPageFromCache<AlviVel.Mobile.PageModels.Auth.SignInModalPageModel>());
            factory.RegisterNavigationPage<PageModels.Onboarding.ForceUpgradeNavigationPageModel>(() => this.GetPageFromCache<PageModels.Onboarding.ForceUpgradePageModel>());
            // Unlike the others, this page model is built through its constructor with four
            // resolved services, so IValvoLiodk must already be registered whenever a tariff page
            // is created.
            factory.RegisterPage<AlviVel.Mobile.PageModels.Dogs.Points.TariffPageModel>(() => new AlviVel.Mobile.PageModels.Dogs.Points.TariffPageModel(
                        AlviVelIoC.Resolve<IValvoLiodk>(), AlviVelIoC.Resolve<ITimeNow>(), AlviVelIoC.Resolve<ITimeZoneNameConverter>(), AlviVelIoC.Resolve<IPlatformTimeZone>()
                    ));

            // From here on, GetPageFromCache and GetPageAsNewInstance in this class go through
            // this factory, which is why the constructor installs it before OnStart can run.
            XamvvmCore.SetCurrentFactory(factory);
#pragma warning restore RCS1021 // Convert lambda expression body to expression body.
        }

        /// <summary>
        /// Looks for data from an earlier app generation only while UpgradePreviouslyCompleted is
        /// false, and copies the legacy owner's id, email and names into application state;
        /// SetUpInitialPage ignores the return value and relies on those state writes.
        /// </summary>
        private bool CheckIfUserUpgradingFromV1()
        {
            var isUpgradingFromV1 = false;

            var logger = AlviVelIoC.Resolve<ILogger>();
            try
            {
                logger.Log(LogEntry.Debug(this, "Checking if already upgraded from V1"));
                var applicationState = AlviVelIoC.Resolve<IApplicationState>();

                if (applicationState.UpgradePreviouslyCompleted == false)
                {
                    var sqLiteProvider = AlviVelIoC.Resolve<ISQLiteProvider>();

                    logger.Log(LogEntry.Debug(this, "Checking for a legacy database"));
                    // The legacy database is opened through the shared SQLite provider and the
                    // same logger, and is used only for this check.
                    var database = new AlviVelLegacyDatabase(logger, sqLiteProvider);
                    if (database.HasLegacyDatabase())
                    {
                        logger.Log(LogEntry.Debug(this, "User has a legacy database"));
                        var owner = database.GetOwner();

                        if (owner != null)
                        {
                            // Guid.Parse throws FormatException for an id that is not a GUID; the
                            // catch below wraps it, so start-up ends on the error page.
                            applicationState.LegacyUserId = Guid.Parse(owner.UserId);
                            applicationState.LegacyEmailAddress = owner.Email;
                            applicationState.LegacyFirstName = owner.FirstName;
                            applicationState.LegacyLastName = owner.LastName;

                            logger.Log(LogEntry.Debug(this, $"Legacy User Id found: {applicationState.LegacyUserId}"));

                            isUpgradingFromV1 = true;
                        }
                        else
                        {
                            // A legacy database without an owner leaves application state
                            // untouched and the method returns false.
                            logger.Log(LogEntry.Warn(this, LogData.Create("Legacy owner could not be found in the database")));
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                logger.Log(LogEntry.Error(this, LogData.Create(ex)));
                // The wrapper is a plain Exception rather than AlviVelDatabaseException, so
                // SetUpInitialPage's catch reports it with InitGeneralFailure.
                throw new Exception("Error trying to check/load legacy database on start up", ex);
            }
            return isUpgradingFromV1;
        }

        /// <summary>
        /// The five facades are registered as singletons, while the four activity helpers use plain
        /// Register.
        /// </summary>
        private void RegisterFacades()
        {
            AlviVelIoC.RegisterAsSingleton<IBreedFacade, BreedFacade>();
            AlviVelIoC.RegisterAsSingleton<IActivityDataFacade, ActivityDataFacade>();
            AlviVelIoC.RegisterAsSingleton<IDogFacade, DogFacade>();
            AlviVelIoC.RegisterAsSingleton<IMonitorFacade, MonitorFacade>();
            AlviVelIoC.RegisterAsSingleton<IUserFacade, UserFacade>();

            AlviVelIoC.Register<IActivityDataAggregator, ActivityDataAggregator>();
            AlviVelIoC.Register<IActivityDataHelper, ActivityDataHelper>();
            AlviVelIoC.Register<IActivityDayHelpers, ActivityDayHelpers>();
            AlviVelIoC.Register<IActivityMonthHelpers, ActivityMonthHelpers>();
        }

        private void RegisterProviders()
        {
            AlviVelIoC.Register<IResourceManager, ResoureManagerShim>();
            AlviVelIoC.Register<ILocalisationProvider, LocalisationProvider>();
            AlviVelIoC.Register<IMotivaltionalMessages, LocalisedMotivationalMessages>();
            AlviVelIoC.Register<IPlatformTimeZone, PlatformTime>();
            AlviVelIoC.Register<ITimeZoneNameConverter, IanaTimeZoneNameConverter>();
            AlviVelIoC.Register<ILocalisedDateTimeProvider, LocalisedDateTimeProvider>();
        }

        /// <summary>
        /// Any exception here, including a UriFormatException or ArgumentNullException from a bad
        /// or missing base URL in config, is caught by the constructor and treated like a database
        /// failure, leaving IValvoLiodk unregistered.
        /// </summary>
        private void SetUpSdk()
        {
            // The lambda runs at resolution time, so each resolve wraps whatever IAlviVelDatabase
            // and IMap the container returns then.
            AlviVelIoC.RegisterAsFunction<IAsyncReadableRepository<Dog>>(
                context => new DomainDogRepositoryAdapter(AlviVelIoC.Resolve<IAlviVelDatabase>().DogRepository, AlviVelIoC.Resolve<IMap>()));

            AlviVelIoC.RegisterAsFunction<IAsyncReadableRepository<User>>(
                context => new DomainUserRepositoryAdapter(AlviVelIoC.Resolve<IAlviVelDatabase>().UserRepository, AlviVelIoC.Resolve<IMap>()));

            var config = AlviVelIoC.Resolve<IConfig>();
            var valvoLiodkBaseUrls = new ValvoLiodkBaseUrls(
                new Uri(config.AuthBaseUrl),
                new Uri(config.ApiBaseUrl),
                new Uri(config.HandlerBaseUrl
                )
            );
            
            var applicationState = AlviVelIoC.Resolve<IApplicationState>();
            var authCredentials = new StoredAuthCredentials(applicationState);
            // The log adapter resolves AlviVel.Mobile.State.IApplicationState, a different
            // interface from the IApplicationState used elsewhere in this class.
            var logAdapter = new RaygunLogAdapter(AlviVelIoC.Resolve<INativeLogProvider>(), AlviVelIoC.Resolve<AlviVel.Mobile.State.IApplicationState>(), AlviVelIoC.Resolve<ITimeNow>());

            // These encapsulated adapters are separate objects from the readable repository
            // adapters registered above, though both sit on the same database repositories and
            // mapper.
            var dogRepository = new DogEncapsulatedRepositoryAdapter(AlviVelIoC.Resolve<IAlviVelDatabase>().DogRepository, AlviVelIoC.Resolve<IMap>());
            var userRepository = new UserEncapsulatedRepositoryAdapter(AlviVelIoC.Resolve<IAlviVelDatabase>().UserRepository, AlviVelIoC.Resolve<IMap>());

            // The builder gets the three LiteDB keys for its queue, occurrence and partition
            // stores and the SQLite path for membership entities, and shares IMap,
            // ICultureAccessor and IApplicationUserContext with the rest of the app.
            var valvoLiodk = new ValvoLiodk(
                new ValvoLiodkContainerBuilder()
                    .AddBaseUrls(valvoLiodkBaseUrls)
                    .AddLoginFunction(RefreshTokenReauthService.ReauthenticateUserAsFunction())
                    .AddMapper(AlviVelIoC.Resolve<IMap>())
                    .AddLiteDbUploadQueueRepository(UploadQueueKey)
                    .UseLiteDbOccurrenceStorage(OccurrenceStoreKey)
                    .UseLiteDbPartitionStore(PartitionStoreKey)
                    .UseClientIdAndScopes("AlviVelApp", new List<string> { "AlviVelApi", "offline_access" })
                    .UseConnectivity(AlviVelIoC.Resolve<IConnect>())
                    .UseLogAdapter(logAdapter)
                    .UseStoredCredentials(authCredentials)
                    .UseRuntimeVersion(AlviVelIoC.Resolve<IRuntimeVersion>())
                    .AddEncapsulatedRepository<DogBasic, Models.Dog>(p => dogRepository)
                    .AddEncapsulatedRepository<UserBasic, Models.User>(p => userRepository)
                    .AddRepositoryFacade<DogRepositoryFacade<Models.Dog>, Dog>()
                    .AddRepositoryFacade<UserRepositoryFacade<Models.User>, User>()
                    .AddRepositoryFacade<MembershipRepositoryFacade<MembershipSqLiteEntity>, Membership>()
                    .OverrideCultureAccessor(AlviVelIoC.Resolve<ICultureAccessor>())
                    .AddApplicationContext(AlviVelIoC.Resolve<IApplicationUserContext>())
                    .UseClientSecretToken(new NonEmptyString(config.ValvoLioecret))
                    .SetupSqlLiteStorage(new NonEmptyString(GetSqlLiteStoragePath()))
                    .AddSqLiteEncapsulatedRepository<MembershipBasic, MembershipSqLiteEntity>()
                );
            // Registration is the last step, so an exception anywhere in the builder chain leaves
            // nothing registered.
            AlviVelIoC.RegisterAsSingleton<IValvoLiodk>(valvoLiodk);
        }

        private string GetSqlLiteStoragePath()
        {
            // Path.Combine does not normalise, so on platforms other than Android the returned
            // string keeps its literal ".." segment.
            var appRoot = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            const string sqlLiteStoreName = "AlviVelPet2.db3";
            // Android keeps the SQLite store in the documents folder. Other platforms place it in
            // Library next to it, for example Documents/../Library/AlviVelPet2.db3.
            if (Device.RuntimePlatform == Device.Android)
                return Path.Combine(appRoot, sqlLiteStoreName);
            return Path.Combine(appRoot, "..", "Library", sqlLiteStoreName);
        }

        /// <summary>
        /// Both page models are registered as singletons under their own concrete types.
        /// </summary>
        private void RegisterSharedPageModels()
        {
            AlviVelIoC.RegisterAsSingleton<DogSelectorPageModel, DogSelectorPageModel>();
            AlviVelIoC.RegisterAsSingleton<BodyConditionManagerPageModel, BodyConditionManagerPageModel>();
        }

        /// <summary>
        /// FormsApplicationLifecycle wraps this instance; it is registered before any other
        /// registration, while the constructor is still running.
        /// </summary>
        private void RegisterLifecycleHelpers()
        {
            AlviVelIoC.RegisterAsSingleton<IApplicationLifecycle>(new FormsApplicationLifecycle(this));
            AlviVelIoC.Register<IAlviVelApplicationLifecycle, AlviVelApplicationLifecycle>();
        }

        /// <summary>
        /// Picks the first page: the force-upgrade page when required; otherwise an error is thrown
        /// for a failed database, the legacy check runs and GetMainPage chooses by state. Any
        /// exception in these steps, or in the follow-up setup, replaces the page with an error
        /// page whose code comes from an AlviVelDatabaseException if there is one, and
        /// InitGeneralFailure otherwise.
        /// </summary>
        private bool SetUpInitialPage()
        {
            var appNowNeedsForceUpgrade = false;

            Page p;
            try
            {
                appNowNeedsForceUpgrade = AppNeedsForceUpgrade();
                if (appNowNeedsForceUpgrade)
                {
                    p = this.GetPageFromCache<ForceUpgradeNavigationPageModel>() as NavigationPage;
                }
                else
                {
                    // Reached only after the upgrade check, and throws a typed exception so the
                    // catch can report the specific InitDatabaseFailure code.
                    if (_criticalDatabaseInitFailure)
                        throw new AlviVelDatabaseException("Database failed to initialise", AlviVelException.ExternalCode.InitDatabaseFailure);

                    CheckIfUserUpgradingFromV1();
                    p = GetMainPage();
                }

                // Applied to whichever page was chosen, including master-detail pages; the
                // null-conditional means a failed cast does not throw here.
                p?.SetValue(NavigationPage.BarTextColorProperty, Color.White);
                // Dialogs are bound to the chosen page before it is assigned to MainPage below.
                AlviVelIoC.Resolve<IAlertDialogs>().Init(p);
                // Starts background work and returns at once, so it does not delay the first page.
                PreloadDynamicLibraries();

                // SetUpTimeZoneProvider catches its own exceptions, so a time zone problem is
                // logged rather than turning the start into the error page.
                SetUpTimeZoneProvider();
            }
            catch (Exception ex)
            {
                var message = "Critical error when loading main page on app start";
                AlviVelIoC.Resolve<ILogger>().Log(LogEntry.Error(this, LogData.Create(ex, message)));

                var externalCode = AlviVelException.ExternalCode.InitGeneralFailure;
                if (ex is AlviVelDatabaseException databaseException)
                    externalCode = databaseException.Code;

                // Report receives the enum code cast to int; for example, a legacy check that
                // fails is wrapped in a plain Exception and is reported as InitGeneralFailure.
                var errorModel = new ErrorPageModel();
                errorModel.Report(message, (int)externalCode);
                p = this.GetPageAsNewInstance(errorModel) as ContentPage;
            }
            // Assigned after the try and catch, so the chosen page or the error page becomes
            // MainPage, never both.
            MainPage = p;
            // An exception thrown after the upgrade page was chosen still returns true here, even
            // though the error page is shown.
            return appNowNeedsForceUpgrade;
        }

        /// <summary>
        /// Checks run in a fixed order and the first match wins. For example, a user with an auth
        /// token and a user id, not onboarding and with no dogs skips the welcome, about-me and
        /// consent pages and gets the side menu with the dog loading page.
        /// </summary>
        private Page GetMainPage()
        {
            var applicationState = AlviVelIoC.Resolve<IApplicationState>();

            if (applicationState.HasNoAuthToken)
            {
                return this.GetPageFromCache<WelcomeNavigationPageModel>() as NavigationPage;
            }
            if (!applicationState.HasUserId)
            {
                return this.GetPageFromCache<PageModels.Onboarding.AboutMeNavigationPageModel>() as NavigationPage;
            }

            // Marketing consent is asked only during onboarding; a user who is not onboarding goes
            // straight on to the dog check.
            if (!applicationState.MarketingConsentComplete && applicationState.HasUserId && applicationState.IsOnboarding)
            {
                return this.GetPageFromCache<PageModels.Onboarding.MarketingConsentNavigationPageModel>() as NavigationPage;
            }

            if (!applicationState.HasDogs)
            {
                return this.GetPageFromCache<SideMenuDogLoadingNavigationPageModel>() as MasterDetailPage;
            }
            return this.GetPageFromCache<SideMenuNavigationPageModel>() as MasterDetailPage;
        }

        private bool AppNeedsForceUpgrade()
        {
            // These resolves sit outside the try, so a missing registration throws to
            // SetUpInitialPage instead of counting as "no upgrade".
            var sdk = AlviVelIoC.Resolve<IValvoLiodk>();
            var runtimeVersion = AlviVelIoC.Resolve<IRuntimeVersion>();
            var deviceVersion = AlviVelIoC.Resolve<DeviceVersion>();
            var sdkVersion = sdk.Version.SdkVersion;
            var appInformation = new AppInformation(deviceVersion, runtimeVersion, sdkVersion);

            var logger = AlviVelIoC.Resolve<ILogger>();
            var appMustUpgrade = false;

            // The same 2000 ms bounds both the token's cancellation and the Wait below, though
            // their timers start at slightly different moments.
            const int timeoutMilliseconds = 2000;
            var cts = new CancellationTokenSource(timeoutMilliseconds).Token;
            
            try
            {
                // Wait blocks the calling thread for at most the timeout; a check still running
                // then leaves appMustUpgrade false. Failures arrive wrapped in AggregateException
                // and are logged only at Debug level.
                var checkTask = Task.Run(async () =>
                {
                    // If the token has already fired before the work starts, the task is
                    // cancelled, Wait throws, and the catch leaves appMustUpgrade false.
                    cts.ThrowIfCancellationRequested();
                    return await CheckAppNeedsUpgrade(sdk, appInformation, cts);
                }, cts);
                // Result is read only when Wait returns true in time; for example, a check taking
                // 3000 ms makes Wait return false, so the app starts normally.
                appMustUpgrade = checkTask.Wait(timeoutMilliseconds) && checkTask.Result;
            }
            catch (Exception ex)
            {
                logger.Log(LogEntry.Debug(this, LogData.Create(ex)));
            }

            if (appMustUpgrade)
            {
                logger.Log(LogEntry.Debug(this, LogData.Create("App needs force upgrade")));
            }

            return appMustUpgrade;
        }

        /// <summary>
        /// The token only stops the inner task from starting; once ForceAppUpgrade is running it
        /// does not see the token and is not interrupted.
        /// </summary>
        private Task<bool> CheckAppNeedsUpgrade(IValvoLiodk sdk, AppInformation appInformation, CancellationToken cancellationToken) =>
            Task.Run(() => sdk.Version.ForceAppUpgrade(appInformation), cancellationToken);

        /// <summary>
        /// Xamarin's Preserve attribute tells the linker to keep this method.
        /// </summary>
        [Xamarin.Forms.Internals.Preserve]
        private void PreloadDynamicLibraries()
        {
            // The task is not awaited, so start-up continues at once; exceptions stay inside it
            // and are logged, never reaching SetUpInitialPage's catch.
            Task.Run(async () =>
            {
                try
                {
                    var alviVelApiService = AlviVelIoC.Resolve<IAlviVelApiService>();
                    await alviVelApiService.GetSettings();

                    var ioTDevice = new AlviVel.Common.Client.IoT.IoTDevice(
                        AlviVelIoC.Resolve<AlviVel.Common.Logging.ILogger>()
                    );
                    ioTDevice.GetHashCode();
                }
                catch (Exception ex)
                {
                    AlviVelIoC.Resolve<ILogger>().Log(LogEntry.Error(this, LogData.Create(ex, "Error preloading dynamic libraries")));
                }
            });
        }

        private void SetUpTimeZoneProvider()
        {
            var logger = AlviVelIoC.Resolve<ILogger>();
            // Declared outside the try so the error log can include the provider, which is still
            // null if Resolve itself threw.
            ITimeZoneProvider timeZoneProvider = null;

            try
            {
                timeZoneProvider = AlviVelIoC.Resolve<ITimeZoneProvider>();
                timeZoneProvider.Init();

                // A fallback is only warned about; start-up goes on with the provider as it stands
                // after Init.
                if (timeZoneProvider.DidFallback)
                {
                    logger.Log(LogEntry.Warn(this, LogData.Create($"Fallback to default on ITimeZoneProvider for {Device.RuntimePlatform}", timeZoneProvider)));
                }
            }
            catch (Exception ex)
            {
                logger.Log(LogEntry.Error(this, LogData.Create(ex, $"Error setting up ITimeZoneProvider on {Device.RuntimePlatform}", timeZoneProvider)));
            }
        }

        /// <summary>
        /// Unlike OnStart, base.OnResume runs only after OnOpen, including any trigger, has
        /// finished; as async void, the caller does not wait for it.
        /// </summary>
        protected override async void OnResume()
        {
            await OnOpen<AppResumeTrigger>(FormsApplicationLifecycleStatus.Resumed, AppLifecycleMessage.Status.Resume);
            base.OnResume();
        }

        /// <summary>
        /// Shared by start and resume: the event and the lifecycle message always go out, but the
        /// award trigger runs only once a user id exists. For example, a signed-out user on the
        /// welcome page gets the event and the message but no trigger.
        /// </summary>
        private async Task OnOpen<TTrigger>(FormsApplicationLifecycleStatus formsStatus, AppLifecycleMessage.Status lifeCycleStatus)
            where TTrigger : Services.Awards.Triggers.Trigger
        {
            ApplicationLifecycleStatusChanged?.Invoke(this, new FormsApplicationLifecycleEventArgs(formsStatus));
            AlviVelIoC.Resolve<IMessenger>().Send(new AppLifecycleMessage { Result = lifeCycleStatus });

            var applicationState = AlviVelIoC.Resolve<IApplicationState>();
            if (applicationState.HasUserId)
            {
                // TTrigger is resolved from the container, so each trigger type used here must be
                // registered there.
                await AlviVelIoC.Resolve<TTrigger>().ManualTriggerForAllDogs();
            }
        }

        /// <summary>
        /// Sleep sends the Pause status and raises the event before calling base.OnSleep, and it
        /// runs no trigger.
        /// </summary>
        protected override void OnSleep()
        {
            ApplicationLifecycleStatusChanged?.Invoke(this, new FormsApplicationLifecycleEventArgs(FormsApplicationLifecycleStatus.Sleep));
            AlviVelIoC.Resolve<IMessenger>().Send(new AppLifecycleMessage { Result = AppLifecycleMessage.Status.Pause });
            base.OnSleep();
        }
        private void SetUpMediaPlugin()
        {
            try
            {
                var media = AlviVelIoC.Resolve<IMedia>();
                media.Initialize();
            }
            catch (Exception ex)
            {
                // A failed plugin initialisation is logged and start-up continues.
                AlviVelIoC.Resolve<ILogger>().Log(LogLevel.Error, this, ex, "Could not initialise the CrossMedia plugin");
            }
        }

        /// <summary>
        /// Called from OnStartInner when no upgrade is forced. Every dependency is resolved before
        /// anything is built, so a failed resolve leaves all three fields as they were, and the
        /// null checks make a later call build only what is still missing.
        /// </summary>
        private void SetUpBackgroundServices()
        {
            lock (Lock)
            {
                try
                {
                    var messenger = AlviVelIoC.Resolve<IMessenger>();
                    var database = AlviVelIoC.Resolve<IAlviVelDatabase>();
                    var applicationState = AlviVelIoC.Resolve<IApplicationState>();
                    var config = AlviVelIoC.Resolve<IConfig>();
                    var logger = AlviVelIoC.Resolve<ILogger>();
                    var legacyLogger = AlviVelIoC.Resolve<AlviVel.Common.Legacy.Logging.ILogger>();
                    var connectivity = AlviVelIoC.Resolve<IConnectivity>();
                    var apiService = AlviVelIoC.Resolve<IAlviVelApiService>();
                    var timeNow = AlviVelIoC.Resolve<ITimeNow>();
                    var sdk = AlviVelIoC.Resolve<IValvoLiodk>();
                    var lifeCycle = AlviVelIoC.Resolve<IAlviVelApplicationLifecycle>();
                    var dogRepository = AlviVelIoC.Resolve<IAsyncReadableRepository<Dog>>();
                    var map = AlviVelIoC.Resolve<IMap>();

                    if (_iotHubService == null)
                    {
                        // The host name comes straight from config and is not checked here.
                        _iotHubService = new AlviVelIoTHub(lifeCycle, legacyLogger, messenger, connectivity, database, applicationState, timeNow, map, config.IoTHubHostName);
                    }
                    if (_backgroundUploader == null)
                    {
                        _backgroundUploader = new BackgroundService(apiService, logger, messenger, connectivity, database, applicationState, sdk, lifeCycle, dogRepository);
                    }
                    if (_breedsFacade == null)
                    {
                        // This instance is built directly, separate from the IBreedFacade
                        // singleton registered in RegisterFacades.
                        _breedsFacade = new BreedFacade(apiService, database, connectivity, logger, messenger, applicationState, map);
                    }

                }
                catch (Exception ex)
                {
                    AlviVelIoC.Resolve<ILogger>().Log(LogEntry.Error(this, LogData.Create(ex, "Could not initialise Background Services")));
                }
            }
        }

        private void SetUpCulture()
        {
            // ICultureAccessor is also handed to the SDK through OverrideCultureAccessor, so the
            // resource classes and the SDK get their culture from the same accessor.
            var sdkCulture = AlviVelIoC.Resolve<ICultureAccessor>().GetCurrentCulture();

            AuthResources.Culture = sdkCulture;
            CommonResources.Culture = sdkCulture;
            DogsResources.Culture = sdkCulture;
            MenuResources.Culture = sdkCulture;
            MessagesResources.Culture = sdkCulture;
            MonitorResources.Culture = sdkCulture;
            OnboardingResources.Culture = sdkCulture;
            PackResources.Culture = sdkCulture;
            PalsResources.Culture = sdkCulture;
            ValidatorResources.Culture = sdkCulture;
            MotivationalResources.Culture = sdkCulture;
        }

        /// <summary>
        /// Recomputed on each access, so every call to CreateLiteDbConnectionKey asks the platform
        /// for the folder again.
        /// </summary>
        private static string AppDataPath => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

        /// <summary>
        /// For example, "uploadQueue" becomes Path.Combine(AppDataPath, "uploadQueue"), and every
        /// key uses the same 10-second TimeSpan.
        /// </summary>
        private static LiteDbConnectionKey CreateLiteDbConnectionKey(string dbName) =>
            new LiteDbConnectionKey(Path.Combine(AppDataPath, dbName), TimeSpan.FromSeconds(10));
    }
}
