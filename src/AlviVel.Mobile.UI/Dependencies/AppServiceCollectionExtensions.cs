/*
 * Fills one IServiceCollection with the app's services using
 * Microsoft.Extensions.DependencyInjection. AddAppDependencies calls a series of private extension
 * helpers, and each helper adds one area's registrations to the same collection and returns it.
 * Most REST clients are transient factories: on each resolve they read a base URL from IConfig and
 * build a new RestSharpHttpClient with its own response handler. Lifetimes decide what is shared.
 * Singletons such as application state, the activity and pack caches, the facades and the
 * current-dog service are one instance per provider, while transients are built again on every
 * resolve. Factories run only when a service is resolved, so one registration may depend on
 * another that is added later. Order matters only where the same service type is registered twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using AlviVel.Common.Algorithms;
using AlviVel.Common.Async;
using AlviVel.Common.Authentication;
using AlviVel.Common.Basic;
using AlviVel.Common.Client.Auth;
using AlviVel.Common.Client.Interfaces;
using AlviVel.Common.Client.RemoteMessaging;
using AlviVel.Common.Client.Rest;
using AlviVel.Common.Client.Service;
using AlviVel.Common.ClientSecretTokenAuth.Client;
using AlviVel.Common.Cryptography;
using AlviVel.Common.DistanceCalculation.Calculators;
using AlviVel.Common.Facade;
using AlviVel.Common.Identification;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Interfaces.Storage.Async;
using AlviVel.Common.Localisation;
using AlviVel.Common.Localisation.Culture;
using AlviVel.Common.Location.Utilities;
using AlviVel.Common.Logging;
using AlviVel.Common.Mapping;
using AlviVel.Common.Mutator;
using AlviVel.Common.PushNotifications;
using AlviVel.Common.RemoteMessaging.Data;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.IO;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.State;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Time;
using AlviVel.Common.Timezone;
using AlviVel.Mobile.Caching;
using AlviVel.Mobile.Connections.API;
using AlviVel.Mobile.Connections.API.Activity;
using AlviVel.Mobile.Connections.API.Address;
using AlviVel.Mobile.Connections.API.Award;
using AlviVel.Mobile.Connections.API.Badge;
using AlviVel.Mobile.Connections.API.Fetch;
using AlviVel.Mobile.Connections.API.Food;
using AlviVel.Mobile.Connections.API.InAppPurchase;
using AlviVel.Mobile.Connections.API.Insurance;
using AlviVel.Mobile.Connections.API.Location;
using AlviVel.Mobile.Connections.API.Location.SignalR;
using AlviVel.Mobile.Connections.API.Location.SignalR.Observer;
using AlviVel.Mobile.Connections.API.Monitors;
using AlviVel.Mobile.Connections.API.Pack;
using AlviVel.Mobile.Connections.API.ServiceMessage;
using AlviVel.Mobile.Connections.API.Settings;
using AlviVel.Mobile.Connections.API.UserAccount;
using AlviVel.Mobile.Connections.Connectivity;
using AlviVel.Mobile.Services.Logger;
using AlviVel.Mobile.Services.Resources;
using AlviVel.Mobile.Connections.Version;
using AlviVel.Mobile.ContentRestriction.Location;
using AlviVel.Mobile.CurrentApplication;
using AlviVel.Mobile.DataAccess.Config;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.DataAccess.Database.Dog;
using AlviVel.Mobile.DataAccess.Database.Monitor;
using AlviVel.Mobile.DataAccess.Database.User;
using AlviVel.Mobile.DataAccess.EncapsulatedDatabase.Domain;
using AlviVel.Mobile.Interfaces.Connections.API;
using AlviVel.Mobile.Interfaces.Connections.Localize;
using AlviVel.Mobile.Interfaces.DeviceDisplay;
using AlviVel.Mobile.Interfaces.Facades;
using AlviVel.Mobile.Interfaces.Threading;
using AlviVel.Mobile.Logging;
using AlviVel.Mobile.Marshalling;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Monitor.Dependencies;
using AlviVel.Mobile.Monitor.PostProcessing;
using AlviVel.Mobile.Purchasing.InAppPurchase;
using AlviVel.Mobile.Resources;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Controls.SegmentedLabel;
using AlviVel.Mobile.UI.Facades.Breeds;
using AlviVel.Mobile.UI.Facades.Dogs;
using AlviVel.Mobile.UI.Facades.Monitor;
using AlviVel.Mobile.UI.Facades.User;
using AlviVel.Mobile.UI.PageModels.AdvertDisplay;
using AlviVel.Mobile.UI.PageModels.Dogs.Header;
using AlviVel.Mobile.UI.PageModels.Dogs.Insurance;
using AlviVel.Mobile.UI.PageModels.Dogs.Life;
using AlviVel.Mobile.UI.PageModels.Dogs.Location;
using AlviVel.Mobile.UI.PageModels.Dogs.Location.FindMyDog;
using AlviVel.Mobile.UI.PageModels.Dogs.Location.FindMyDog.DogFinder;
using AlviVel.Mobile.UI.PageModels.Dogs.Location.Walks;
using AlviVel.Mobile.UI.PageModels.Dogs.Weight.IdealWeight;
using AlviVel.Mobile.UI.PageModels.Menu;
using AlviVel.Mobile.UI.PageModels.Monitor.Fetch;
using AlviVel.Mobile.UI.PageModels.Monitor.Pair.Location;
using AlviVel.Mobile.UI.PageModels.Pack.Statistics.Panels;
using AlviVel.Mobile.UI.PageModels.Pack.Statistics.Panels.MostPopularBreeds;
using AlviVel.Mobile.UI.PageModels.Pack.Statistics.Panels.MostPopularNames;
using AlviVel.Mobile.UI.PageModels.Pack.Statistics.Panels.NewestDogs;
using AlviVel.Mobile.UI.PageModels.Subscription;
using AlviVel.Mobile.UI.PageModels.UserAccount;
using AlviVel.Mobile.UI.Services.Activity;
using AlviVel.Mobile.UI.Services.Awards;
using AlviVel.Mobile.UI.Services.Badge;
using AlviVel.Mobile.UI.Services.Device;
using AlviVel.Mobile.UI.Services.DeviceLocator;
using AlviVel.Mobile.UI.Services.Distances;
using AlviVel.Mobile.UI.Services.DogManagement;
using AlviVel.Mobile.UI.Services.DogProfile.Insurers;
using AlviVel.Mobile.UI.Services.FeatureLock;
using AlviVel.Mobile.UI.Services.FileSystem;
using AlviVel.Mobile.UI.Services.Filters;
using AlviVel.Mobile.UI.Services.Food;
using AlviVel.Mobile.UI.Services.Gatekeeper;
using AlviVel.Mobile.UI.Services.Haptic;
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Mobile.UI.Services.Images;
using AlviVel.Mobile.UI.Services.Images.Api;
using AlviVel.Mobile.UI.Services.Images.Locator;
using AlviVel.Mobile.UI.Services.Images.Requester;
using AlviVel.Mobile.UI.Services.Images.Saver;
using AlviVel.Mobile.UI.Services.Images.ScaleAccessor;
using AlviVel.Mobile.UI.Services.Images.ScreenDensity;
using AlviVel.Mobile.UI.Services.Images.SponsorLogo;
using AlviVel.Mobile.UI.Services.Images.UrlCreation;
using AlviVel.Mobile.UI.Services.Insurance;
using AlviVel.Mobile.UI.Services.Languages;
using AlviVel.Mobile.UI.Services.Languages.Resources;
using AlviVel.Mobile.UI.Services.Listeners;
using AlviVel.Mobile.UI.Services.Localize;
using AlviVel.Mobile.UI.Services.Localize.Time;
using AlviVel.Mobile.UI.Services.Location.DogFinder;
using AlviVel.Mobile.UI.Services.Location.KeepAlive;
using AlviVel.Mobile.UI.Services.Location.PairLauncher;
using AlviVel.Mobile.UI.Services.Location.TimeLanguage;
using AlviVel.Mobile.UI.Services.Location.Walks;
using AlviVel.Mobile.UI.Services.Mapping;
using AlviVel.Mobile.UI.Services.Marshall;
using AlviVel.Mobile.UI.Services.Menu;
using AlviVel.Mobile.UI.Services.Messages;
using AlviVel.Mobile.UI.Services.Monitors;
using AlviVel.Mobile.UI.Services.Notification.Handlers;
using AlviVel.Mobile.UI.Services.Notification.Handlers.FetchNudges;
using AlviVel.Mobile.UI.Services.Notification.Handlers.FetchNudges.ModalPushing;
using AlviVel.Mobile.UI.Services.Notification.Handlers.LostContact;
using AlviVel.Mobile.UI.Services.Notification.Handlers.LowBattery;
using AlviVel.Mobile.UI.Services.Notification.Handlers.TierChange;
using AlviVel.Mobile.UI.Services.Notification.InApp;
using AlviVel.Mobile.UI.Services.Notification.Registration;
using AlviVel.Mobile.UI.Services.Notification.Registration.TagRegistrations;
using AlviVel.Mobile.UI.Services.Pack;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.Prerequisites;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Mobile.UI.Services.Refresh;
using AlviVel.Mobile.UI.Services.RemoteMessage;
using AlviVel.Mobile.UI.Services.RemoteMessage.Modal;
using AlviVel.Mobile.UI.Services.RemoteMessage.StartUp;
using AlviVel.Mobile.UI.Services.ServiceChecker;
using AlviVel.Mobile.UI.Services.ServiceStatus;
using AlviVel.Mobile.UI.Services.Sharing;
using AlviVel.Mobile.UI.Services.Sound;
using AlviVel.Mobile.UI.Services.Summary;
using AlviVel.Mobile.UI.Services.Summary.Average;
using AlviVel.Mobile.UI.Services.Summary.Best;
using AlviVel.Mobile.UI.Services.Summary.Interfaces;
using AlviVel.Mobile.UI.Services.Threading;
using AlviVel.Mobile.UI.Services.UI;
using AlviVel.Mobile.UI.Services.UI.Alerts;
using AlviVel.Mobile.UI.Services.UI.Interval;
using AlviVel.Mobile.UI.Services.UI.Mvvm;
using AlviVel.Mobile.UI.Services.UI.OpenUrl;
using AlviVel.Mobile.UI.Services.UI.PullToRefresh;
using AlviVel.Mobile.UI.Services.UI.Shadow;
using AlviVel.Mobile.UI.Services.UI.TabTracking;
using AlviVel.Mobile.UI.Services.Upgrade;
using AlviVel.Mobile.UI.Utilities;
using AlviVel.Mobile.UI.ViewModels;
using AlviVel.Mobile.UI.ViewModels.Insurance.Component;
using AlviVel.Mobile.UI.ViewModels.Insurance.MainTab;
using AlviVel.Mobile.UI.ViewModels.Insurance.MainTab.PolicyStatus;
using AlviVel.Mobile.UI.ViewModels.Location.Walks;
using AlviVel.Mobile.UI.ViewModels.Points;
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals;
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Panels;
using AlviVel.Mobile.UI.ViewModels.Summary.Activity;
using AlviVel.Mobile.UI.ViewModels.Summary.TotalDistance;
using AlviVel.Mobile.UI.ViewModels.UserAccount;
using AlviVel.Mobile.UI.ViewModels.UserAccount.Panels;
using AlviVel.Mobile.UI.Views.Location.FindMyDog;
using AlviVel.Mobile.UI.Views.Location.FindMyDog.DogFinder;
using AlviVel.Mobile.UI.Views.Pack.Statistics.NewestDogs;
using AlviVel.Mobile.Utilities.Probability;
using AlviVel.Mobile.Utilities.Random;
using AlviVel.Mobile.Utilities.TimeZoneProvider;
using AlviVel.Mobile.Utilities.Utilities;
using AlviVel.Mobile.Utilities.Utilities.Interval;
using AlviVel.Sdk;
using AlviVel.Sdk.Caching;
using AlviVel.Sdk.Parts;
using RestSharp;
using Xamarin.Essentials;
using DomainDog = AlviVel.Common.Domain.Dog;
using DomainUser = AlviVel.Common.Domain.User;
using ClientSecretToken = AlviVel.Common.ClientSecretTokenAuth.Client.ClientSecretToken;
using ClientSecretTokenSettings = AlviVel.Common.ClientSecretTokenAuth.Client.ClientSecretTokenSettings;
using IClientSecretToken = AlviVel.Common.ClientSecretTokenAuth.Client.IClientSecretToken;
using DistanceCalculator = AlviVel.Common.DistanceCalculation.Calculators.DistanceCalculator;
using IDistanceCalculator = AlviVel.Common.DistanceCalculation.Calculators.IDistanceCalculator;

namespace AlviVel.Mobile.UI.Dependencies
{
    /// <summary>
    /// Static holder for IServiceCollection extension methods. Only AddAppDependencies,
    /// AddDebugDependencies and AddReleaseDependencies are public, and every private helper returns
    /// the collection it was given, so it can be returned directly or chained.
    /// </summary>
    public static class AppServiceCollectionExtensions
    {
        /// <summary>
        /// Registers everything the app resolves at startup and returns the same collection so
        /// calls can be chained. Nothing is built here; instances are created on first resolve. The
        /// call order still matters wherever one service type is registered twice. When a single
        /// instance is resolved, the container uses the last registration, and an IEnumerable
        /// resolve returns all of them. This happens with ILocalisationProvider (AddTiers and
        /// AddProviders), IActivityHistoryCache (AddActivityData and AddSummaryTab) and
        /// BodyConditionManagerPageModel (AddSharedPageModels and AddViewModelManagers). Logging
        /// adapters are not added here: the caller must also call AddDebugDependencies or
        /// AddReleaseDependencies so that ILogAdapter is registered.
        /// </summary>
        public static IServiceCollection AddAppDependencies(this IServiceCollection services)
        {
            services.AddMonitorBluetooth();

            services.AddUISupportServices();

            services.AddSignoutServices();

            services.AddPageServices();

            services.AddTime();

            services.AddLogger();

            // The serialiser object is created here, while the collection is still being filled,
            // rather than on first resolve like the services registered elsewhere in this method.
            services.AddSerialisation();

            services.AddApplicationState();

            services.AddMessenger();

            services.AddAlertDialogs();

            services.AddValvoLioervice();

            services.AdddDeviceService();

            services.AddCurrentChangerService();

            services.AddAwards();

            // The repository interfaces added here are views onto the database singleton
            // registered in the same call. They are not separate objects.
            services.AddDatabaseService();

            services.AddMobileConnectService();

            services.AddCommonMapper();

            services.AddFileSystemService();

            services.AddImageServices();

            services.AddSocialSharing();

            services.AddRefreshService();

            services.AddStore();

            services.AddNotifications();

            services.AddCurrentApplication();

            services.AddModalPushers();

            services.AddBluetoothPrerequisiteChecking();

            // The ILocalisationProvider added by AddTiers and the one added by AddProviders are
            // different interfaces from different namespaces, so neither registration replaces the
            // other.
            services.AddTiers();

            services.AddRemoteMessages();

            services.AddUIThreadHandlers();

            services.AddDistanceCalculation();

            services.AddGateKeeper();

            services.AddFetchErrorProcessor();

            services.AddPostFetch();

            services.AddSubscriptionProducts();

            services.AddRestrictionServices();

            // AddSummaryTab registers IActivityHistoryCache before AddActivityData does.
            // AddActivityData is called later in this method, so its descriptor is the one used
            // when a single IActivityHistoryCache is resolved.
            services.AddSummaryTab();

            services.AddOpenUrlServices();
                                  
            services.AddFood();

            services.AddLife();

            services.AddPhysiologicalModelCalculators();

            services.AddRegionServices();

            services.AddSynchronousFetchUpload();

            services.AddOSFeatureLocking();

            // Runs after AddSummaryTab, so this helper's IActivityHistoryCache registration is the
            // later of the two.
            services.AddActivityData();

            services.AddPack();

            services.AddLocation();

            services.AddListeners();

            services.AddMonitorClient();

            services.AddUserAccount();

            services.AddEditProfileDependencies();

            services.AddAddressApi();

            services.AddAwardApi();

            services.AddBadges();

            services.AddInsurance();

            services.AddServiceMessageHandlers();

            services.AddDisplayScaleAccessor();

            services.AddLifecycleHelpers();

            services.AddProviders();

            services.AddFacades();

            // Runs before AddViewModelManagers, so the singleton BodyConditionManagerPageModel
            // registered here is overridden for single resolves.
            services.AddSharedPageModels();

            services.AddFlowServices();

            // IStored<ITokenAuthCredentials> is registered near the end, yet most API client
            // factories above ask for it. This works because a factory runs only when its client
            // is resolved from the built provider.
            services.AddTokenAuthentication();

            services.AddViewModelManagers();

            // This singleton IVersionTracking is resolved by the insurance client factory in
            // AddInsurance.
            services.AddSingleton<IVersionTracking, XamarinEssentialsVersionTracking>();

            // Transient, so each resolve of IForcedUpgradeService constructs a new
            // ForcedUpgradeService.
            services.AddTransient<IForcedUpgradeService, ForcedUpgradeService>();

            services.AddSdkSupportingServices();

            // IValvoLiodk is registered here. The IOccurrenceSdkPart factory in AddNotifications
            // reads its Occurrences property whenever it is resolved.
            services.AddSdk();

            services.AddAffiliateFilter();

            // Returns the same collection instance that was passed in, so callers can chain the
            // debug or release helpers onto it.
            return services;
        }

        /// <summary>
        /// One InsuranceObsoletionDefaulter instance serves every consumer for the provider's
        /// lifetime. This helper runs last in AddAppDependencies, which would matter only if
        /// another helper also registered IInsuranceObsoletionDefaulter.
        /// </summary>
        private static IServiceCollection AddAffiliateFilter(this IServiceCollection services)
        {
            return services
                .AddSingleton<IInsuranceObsoletionDefaulter, InsuranceObsoletionDefaulter>();
        }

        /// <summary>
        /// Five formatting and parsing helpers are transient, so each resolve gets a new object.
        /// The tab tracker is a singleton, so every consumer of ICurrentTabTrackingService holds
        /// the same instance and sees whatever it records.
        /// </summary>
        private static IServiceCollection AddUISupportServices(this IServiceCollection services)
        {
            return services
                .AddTransient<IAgeFormatter, AgeFormatter>()
                .AddTransient<ISegmentDefinitionParser, XmlSegmentDefinitionParser>()
                .AddTransient<IShadowService, ShadowService>()
                .AddTransient<INaturalLanguageService, NaturalLanguageService>()
                .AddTransient<IDataFilterBuilder, DataFilterBuilder>()
                .AddSingleton<ICurrentTabTrackingService, CurrentTabTrackingService>();
        }

        /// <summary>
        /// Insurance uses one singleton component service plus transient view models, so each
        /// screen gets new view-model objects while the component service is shared. The insurance
        /// client is built by hand because it uses its own base URL (InsuranceApiBaseUrl) and takes
        /// IVersionTracking and IMembershipSdkPart, which no other client here takes.
        /// </summary>
        private static IServiceCollection AddInsurance(this IServiceCollection services)
        {
            // Each resolve of IInsuranceClientApi runs the factory again. It reads
            // InsuranceApiBaseUrl, builds a new RestSharpHttpClient and ServiceApiResponseHandler,
            // and resolves ILogger three times, getting the one Logger singleton each time. A null
            // or non-absolute base URL makes the Uri constructor throw during that resolve. The
            // ViewModels.Insurance.MainTab prefix fixes which namespace those four view-model
            // types are taken from among the many imported ones.
            return services
                .AddSingleton<IInsuranceComponentService, InsuranceComponentService>()
                .AddTransient<IInsuranceComponentViewModels, InsuranceComponentViewModels>()
                .AddTransient<ITooOldAlertViewModel, TooOldAlertViewModel>()
                .AddTransient<ITermsChangeAlertViewModel, TermsChangeAlertViewModel>()
                .AddTransient<IPriceChangeAlertViewModel, PriceChangeAlertViewModel>()
                .AddTransient<IPurchaseSuccessViewModel, PurchaseSuccessViewModel>()
                .AddTransient<IDeclarationViewModel, DeclarationViewModel>()
                .AddTransient<IDirectDebitViewModel, DirectDebitViewModel>()
                .AddTransient<IQuoteReminderViewModel, QuoteReminderViewModel>()
                .AddTransient<ISummaryViewModel, SummaryViewModel>()
                .AddTransient<IContactDetailsViewModel, ContactDetailsViewModel>()
                .AddTransient<IStartDateViewModel, StartDateViewModel>()
                .AddTransient<IStartBuyJourneyViewModel, StartBuyJourneyViewModel>()
                .AddTransient<IInsuranceClientApi>(serviceProvider => new InsuranceClientApi(
                    serviceProvider.GetRequiredService<ILogger>(),
                    serviceProvider.GetRequiredService<ISerialisation>(),
                    new RestSharpHttpClient(new Uri(serviceProvider.GetRequiredService<IConfig>().InsuranceApiBaseUrl), serviceProvider.GetRequiredService<ILogger>(), new ServiceApiResponseHandler(serviceProvider.GetRequiredService<ILogger>())),
                    serviceProvider.GetRequiredService<ICultureAccessor>(),
                    serviceProvider.GetRequiredService<IVersionTracking>(),
                    serviceProvider.GetRequiredService<IApplicationState>(),
                    serviceProvider.GetRequiredService<IMembershipSdkPart>(),
                    serviceProvider.GetRequiredService<IStored<ITokenAuthCredentials>>()))

                .AddTransient<IQuoteResultPageModel, QuoteResultPageModel>()
                .AddTransient<ViewModels.Insurance.MainTab.IUnableToQuoteViewModel, ViewModels.Insurance.MainTab.UnableToQuoteViewModel>()
                .AddTransient<ViewModels.Insurance.MainTab.IDeclinedToQuoteViewModel, ViewModels.Insurance.MainTab.DeclinedToQuoteViewModel>()
                .AddTransient<IQuotePackageViewModel, QuotePackageViewModel>()
                .AddTransient<IPolicyInactiveViewModel, PolicyInactiveViewModel>()
                .AddTransient<ITechnicalProblemViewModel, TechnicalProblemViewModel>()
                .AddTransient<INonPolicyHolderViewModel, NonPolicyHolderViewModel>()
                .AddTransient<IPolicyActiveViewModel, PolicyActiveViewModel>()
                .AddTransient<ViewModels.Insurance.MainTab.IAdvertisementViewModel, ViewModels.Insurance.MainTab.AdvertisementViewModel>()
                .AddTransient<IPdfStorage, PdfStorage>()
                .AddTransient<IScheduleHandler, ScheduleHandler>()
                .AddTransient<IInsurancePhoneNumberValidator, InsurancePhoneNumberValidator>();
        }

        /// <summary>
        /// The award client and the badge client both use AwardBaseUrl, but each factory builds its
        /// own HTTP client. This client also needs IDeviceDisplay from AddLocation and
        /// IMainThreadInvoker from AddUIThreadHandlers. Because the factory runs only on resolve,
        /// it does not matter that one of those helpers runs before this one and the other after
        /// it.
        /// </summary>
        private static IServiceCollection AddAwardApi(this IServiceCollection services)
        {
            return services.AddTransient<IAwardClientApi>(serviceProvider => new AwardClientApi(
                    new RestSharpHttpClient(new Uri(serviceProvider.GetRequiredService<IConfig>().AwardBaseUrl), serviceProvider.GetRequiredService<ILogger>(), new ServiceApiResponseHandler(serviceProvider.GetRequiredService<ILogger>())),
                    serviceProvider.GetRequiredService<IStored<ITokenAuthCredentials>>(), 
                    serviceProvider.GetRequiredService<ISerialisation>(),
                    serviceProvider.GetRequiredService<ILogger>(),
                    serviceProvider.GetRequiredService<ICultureAccessor>(),
                    serviceProvider.GetRequiredService<IApplicationState>(),
                    serviceProvider.GetRequiredService<IDeviceDisplay>(),
                    serviceProvider.GetRequiredService<IMainThreadInvoker>()));
        }

        /// <summary>
        /// One BadgesPageCache instance is shared across pages for the provider's lifetime.
        /// IBadgeClientApi is rebuilt on every resolve, with a new HTTP client on AwardBaseUrl and
        /// a new response handler.
        /// </summary>
        private static IServiceCollection AddBadges(this IServiceCollection services)
        {
            return services.AddSingleton<IBadgesPageCache, BadgesPageCache>()
                .AddTransient<IBadgeClientApi>(serviceProvider => new BadgeClientApi(
                    serviceProvider.GetRequiredService<IStored<ITokenAuthCredentials>>(),
                    serviceProvider.GetRequiredService<ISerialisation>(),
                    new RestSharpHttpClient(new Uri(serviceProvider.GetRequiredService<IConfig>().AwardBaseUrl), serviceProvider.GetRequiredService<ILogger>(),
                        new ServiceApiResponseHandler(serviceProvider.GetRequiredService<ILogger>())),
                    serviceProvider.GetRequiredService<IApplicationState>(),
                    serviceProvider.GetRequiredService<ILogger>()));
        }

        /// <summary>
        /// The postcode formatter and the address client are both transient. The address, monitor,
        /// user account, food and settings clients all use ApiBaseUrl, but each factory creates a
        /// separate RestSharpHttpClient, so a handler or timeout set for one never reaches the
        /// others.
        /// </summary>
        private static IServiceCollection AddAddressApi(this IServiceCollection services)
        {
            return services.AddTransient<IPostcodeFormatter, PostcodeFormatter>()
                .AddTransient<IAddressClientApi>(serviceProvider => new AddressClientApi(
                    new RestSharpHttpClient(new Uri(serviceProvider.GetRequiredService<IConfig>().ApiBaseUrl), serviceProvider.GetRequiredService<ILogger>(), new ServiceApiResponseHandler(serviceProvider.GetRequiredService<ILogger>())),
                    serviceProvider.GetRequiredService<IStored<ITokenAuthCredentials>>(),
                    serviceProvider.GetRequiredService<ISerialisation>(), serviceProvider.GetRequiredService<ICultureAccessor>(),
                    serviceProvider.GetRequiredService<ILogger>(),
                    serviceProvider.GetRequiredService<IApplicationState>()));
        }

        /// <summary>
        /// AddSynchronousFetchUpload uses the same pairing of the legacy handler with a 45-second
        /// timeout, but builds it separately, so changing one does not change the other. ApiBaseUrl
        /// is read again on every resolve because the registration is transient.
        /// </summary>
        private static IServiceCollection AddMonitorClient(this IServiceCollection services)
        {
            // The monitor client uses the legacy response handler and a 45-second timeout rather
            // than the default settings. Both apply only to this client.
            return services.AddTransient<IMonitorClientApi>(serviceProvider => new MonitorClientApi(
                    new RestSharpHttpClient(new Uri(serviceProvider.GetRequiredService<IConfig>().ApiBaseUrl), serviceProvider.GetRequiredService<ILogger>(),
                        new LegacyApiResponseHandler(serviceProvider.GetRequiredService<ILogger>()), new HttpClientSettings
                        {
                            Timeout = TimePeriod.FromSeconds(45)
                        }),
                    serviceProvider.GetRequiredService<IStored<ITokenAuthCredentials>>(),
                    serviceProvider.GetRequiredService<ISerialisation>(), serviceProvider.GetRequiredService<IApplicationState>(), serviceProvider.GetRequiredService<ILogger>()));
        }

        /// <summary>
        /// UserProfilePageModel is registered by concrete type, so callers must request the class
        /// itself, and each request gets a new page model with new transient panel view models. Two
        /// personal-details interfaces are registered: IInsurancePersonalDetailsViewModel maps to
        /// the insurance view model and IPersonalDetailsViewModel to
        /// UserAccountPersonalDetailsViewModel. Which one a consumer receives depends only on the
        /// interface it asks for.
        /// </summary>
        private static IServiceCollection AddUserAccount(this IServiceCollection services)
        {
            return services.AddTransient<IUserAccountClientApi>(serviceProvider => new UserAccountClientApi(
                    new RestSharpHttpClient(new Uri(serviceProvider.GetRequiredService<IConfig>().ApiBaseUrl), serviceProvider.GetRequiredService<ILogger>(),
                        new ServiceApiResponseHandler(serviceProvider.GetRequiredService<ILogger>())),
                    serviceProvider.GetRequiredService<IStored<ITokenAuthCredentials>>(),
                    serviceProvider.GetRequiredService<ISerialisation>(),
                    serviceProvider.GetRequiredService<IApplicationState>(),
                    serviceProvider.GetRequiredService<ILogger>()))
                .AddTransient<UserProfilePageModel>()
                .AddTransient<IUserProfilePanelViewModelCollection, UserProfilePanelViewModelCollection>()
                .AddTransient<IUserDetailsPanelViewModel, UserDetailsPanelViewModel>()
                .AddTransient<IInsurancePersonalDetailsViewModel, InsurancePersonalDetailsViewModel>()
                .AddTransient<IPersonalDetailsViewModel, UserAccountPersonalDetailsViewModel>();
        }

        /// <summary>
        /// Both listeners are singletons, so one instance of each is shared across the app. This
        /// code registers IosModalConfigurationListener with no platform check, so every platform
        /// resolves that class for IModalConfigurationListener.
        /// </summary>
        private static IServiceCollection AddListeners(this IServiceCollection services)
        {
            return services.AddSingleton<IApplicationLifecyleListener, ApplicationLifecycleListener>()
                .AddSingleton<IModalConfigurationListener, IosModalConfigurationListener>();
        }

        /// <summary>
        /// Only the two checkers that need DeviceInfo values use factories.
        /// FetchViewCompatibilityChecker is built by the container like any ordinary transient. The
        /// factories ignore their context parameter and resolve nothing from the provider.
        /// </summary>
        private static IServiceCollection AddOSFeatureLocking(this IServiceCollection services)
        {
            // DeviceInfo is read each time these services are resolved. The platform, version and
            // model are passed in as values, so the checkers do not query the device themselves.
            return services.AddTransient<IOperatingSystemVersionCheckingService>(context =>
                    new OperatingSystemVersionCheckingService(DeviceInfo.Platform, DeviceInfo.Version))
                        .AddTransient<IFetchHardwareCompatibiltyChecker>(context =>
                            new FetchHardwareCompatibiltyChecker(DeviceInfo.Model))
                        .AddTransient<IFetchViewCompatibilityChecker, FetchViewCompatibilityChecker>();
        }

        /// <summary>
        /// Both services are transient, so every resolve creates new instances. This ILauncher
        /// mapping is the only place in this file that ties launching to Xamarin.Essentials.
        /// </summary>
        private static IServiceCollection AddOpenUrlServices(this IServiceCollection services)
        {
            return services.AddTransient<IOpenUrlService, OpenUrlService>()
                .AddTransient<ILauncher, XamarinEssentialsLauncher>();
        }

        /// <summary>
        /// All three calculators are singletons. CurrentAgeCalculator and LifeStageCalculator are
        /// registered by concrete class, so consumers must depend on those classes; asking for
        /// IAgeCalculator gives AgeCalculator. Because they are singletons, any transient
        /// dependency injected into them is created once and kept for the provider's lifetime.
        /// </summary>
        private static IServiceCollection AddPhysiologicalModelCalculators(this IServiceCollection services)
        {
            return services.AddSingleton<IAgeCalculator, AgeCalculator>()
                .AddSingleton<CurrentAgeCalculator>()
                .AddSingleton<LifeStageCalculator>();
        }

        /// <summary>
        /// The service-message API takes only a logger and its own HTTP client on
        /// ServiceMessageStorageAccountBaseUrl, with no token store, serialiser or application
        /// state. The checker beside it is transient.
        /// </summary>
        private static IServiceCollection AddServiceMessageHandlers(this IServiceCollection services)
        {
            return services.AddTransient<IServiceMessageApi>(serviceProvider => new ServiceMessageApi(
                    serviceProvider.GetRequiredService<ILogger>(),
                    new RestSharpHttpClient(new Uri(serviceProvider.GetRequiredService<IConfig>().ServiceMessageStorageAccountBaseUrl), serviceProvider.GetRequiredService<ILogger>(),
                        new ServiceApiResponseHandler(serviceProvider.GetRequiredService<ILogger>()))))
                .AddTransient<IServiceMessageChecker, ServiceMessageChecker>();
        }

        /// <summary>
        /// Registered as transient, so each resolve constructs a new UKRegionOnlyWhitelist.
        /// </summary>
        private static IServiceCollection AddRegionServices(this IServiceCollection services)
        {
            // Only the UK whitelist is registered, so region checks that depend on
            // IRegionWhitelist use it alone.
            return services.AddTransient<IRegionWhitelist, UKRegionOnlyWhitelist>();
        }

        /// <summary>
        /// The activity client is rebuilt on each resolve, but the six activity caches and the
        /// caches clearer registered beside it are singletons. The same cache objects therefore
        /// survive across client instances and pages, and the clearer acts on that shared set.
        /// ActivityApiBaseUrl is read again on every resolve.
        /// </summary>
        private static IServiceCollection AddActivityData(this IServiceCollection services)
        {
            // A 45-second timeout applies to activity calls only. Other clients that share
            // ActivityApiBaseUrl get their own settings.
            return services.AddTransient<IActivityClientApi>(serviceProvider => new ActivityClientApi(
                    new RestSharpHttpClient(new Uri(serviceProvider.GetRequiredService<IConfig>().ActivityApiBaseUrl), serviceProvider.GetRequiredService<ILogger>(),
                            new ServiceApiResponseHandler(serviceProvider.GetRequiredService<ILogger>()), new HttpClientSettings
                            {
                                Timeout = TimePeriod.FromSeconds(45)
                            }),
                    serviceProvider.GetRequiredService<IStored<ITokenAuthCredentials>>(),
                    serviceProvider.GetRequiredService<ISerialisation>(), serviceProvider.GetRequiredService<IMap>(),
                    serviceProvider.GetRequiredService<IApplicationState>(), serviceProvider.GetRequiredService<ILogger>(), serviceProvider.GetRequiredService<ICultureAccessor>()))
                .AddSingleton<IActivityDayForUserDogCache, ActivityDayForUserDogCache>()
                .AddSingleton<IActivityBlocksForDayCache, ActivityBlocksForDayCache>()
                .AddSingleton<IActivityHistoryCache, ActivityHistoryCache>()
                .AddSingleton<IAllActivityDaysCache, AllActivityDaysCache>()
                .AddSingleton<ITotalDistanceCache, TotalDistanceCache>()
                .AddSingleton<IActivityDayPageCache, ActivityDayPageCache>()
                .AddSingleton<IActivityCachesClearer, ActivityCachesClearer>();
        }

        /// <summary>
        /// The pack caches and the gesture proxy are singletons, while the panel view models, their
        /// collection and the area title service are transient. Each statistics screen therefore
        /// builds new panels over the same shared caches. The pack client is the only client in
        /// this file that takes ITimeZoneProvider.
        /// </summary>
        private static IServiceCollection AddPack(this IServiceCollection services)
        {
            return services.AddTransient<IPackClientApi>(serviceProvider => new PackClientApi(
                    serviceProvider.GetRequiredService<IApplicationState>(),
                    new RestSharpHttpClient(new Uri(serviceProvider.GetRequiredService<IConfig>().PackApiBaseUrl), serviceProvider.GetRequiredService<ILogger>(),
                        new ServiceApiResponseHandler(serviceProvider.GetRequiredService<ILogger>())),
                    serviceProvider.GetRequiredService<IStored<ITokenAuthCredentials>>(), serviceProvider.GetRequiredService<ISerialisation>(),
                    serviceProvider.GetRequiredService<ITimeZoneProvider>(),
                    serviceProvider.GetRequiredService<ICultureAccessor>(),
                    serviceProvider.GetRequiredService<ILogger>()))
                .AddTransient<IAreaTitleService, AreaTitleService>()
                .AddSingleton<ILeaderboardCache, LeaderboardsCache>()
                .AddSingleton<IPopularNameCache, PopularNameCache>()
                .AddSingleton<IPopularBreedCache, PopularBreedCache>()
                .AddSingleton<INewestDogCache, NewestDogCache>()
                .AddSingleton<IStatisticsCache, StatisticsCache>()
                .AddTransient<IPopularBreedsPanelViewModel, PopularBreedsPanelViewModel>()
                .AddTransient<IPopularNamesPanelViewModel, PopularNamesPanelViewModel>()
                .AddTransient<INewestDogPanelViewModel, NewestDogPanelViewModel>()
                .AddTransient<IStatisticsPanelViewModelCollection, StatisticsPanelViewModelCollection>()
                .AddSingleton<IGestureParentProxy, GestureParentProxy>();
        }

        /// <summary>
        /// ILocationClientApi is a singleton, unlike most API clients here. Its factory runs once,
        /// so the single RestSharpHttpClient it builds serves every location call for the
        /// provider's lifetime, and LocationApiBaseUrl is read only on that first resolve. The
        /// SignalR hub proxy, location subscriber, GPS observable and keep-alive sender are
        /// singletons as well, so every consumer talks to the same instances. The hub connection
        /// builder and the logging shims are transient.
        /// </summary>
        private static IServiceCollection AddLocation(this IServiceCollection services)
        {
            // DogFinderViewModel, DogFinderView, FindMyDogMapView and StartWalkPageModel are
            // registered by concrete type, so their constructor dependencies come from these
            // registrations and each resolve builds a new one. The walks panel, activity status,
            // fetch banner and time-language services are singletons and are reused between page
            // visits. Two separate checksum validator interfaces are mapped here, each transient.
            return services
                .AddTransient<IDeviceDisplay, XamarinEssentialsDeviceDisplay>()
                .AddTransient<IChargingHapticFeedbackService, ChargingHapticFeedbackService>()
                .AddTransient<IActionOnInterval, TimerActionOnInterval>()
                .AddSingleton<ILocationClientApi>(serviceProvider => new LocationClientApi(
                    new RestSharpHttpClient(new Uri(serviceProvider.GetRequiredService<IConfig>().LocationApiBaseUrl),
                        serviceProvider.GetRequiredService<ILogger>(),
                        new ServiceApiResponseHandler(serviceProvider.GetRequiredService<ILogger>())),
                    serviceProvider.GetRequiredService<IStored<ITokenAuthCredentials>>(),
                    serviceProvider.GetRequiredService<ISerialisation>(),
                    serviceProvider.GetRequiredService<ILogger>(), serviceProvider.GetRequiredService<IApplicationState>()))

                .AddSingleton<IPeriodicKeepAliveSender, PeriodicKeepAliveSender>()
                .AddTransient<ISimpleTimer, XamarinFormsDeviceTimerShim>() 

                .AddTransient<ISignalRLoggerShim, SignalRLoggerShim>()
                .AddTransient<ISignalRLoggingProviderShim, SignalRLoggingProviderShim>()

                .AddSingleton<ILocationSignalRHubProxy, LocationSignalRProxy>()
                .AddTransient<ISignalRHubConnectionBuilder, SignalRHubConnectionBuilder>()
                .AddSingleton<ILocationSubscriber, SignalRLocationSubscriber>()

                .AddSingleton<IAlviVelGpsObservable, AlviVelGpsObservable>()

                .AddTransient<IAudibleFeedback, AudibleFeedback>()

                .AddTransient<IChecksumValidator, Base26LuhnAlgorithmChecksumValidator>()
                .AddTransient<IValvoLioerialNumberChecksumValidator, ValvoLioerialNumberChecksumValidator>()

                .AddTransient<ILocationPointCalculator, LocationPointCalculator>()
                .AddTransient<StartWalkPageModel>()
                .AddSingleton<IWalksPanelViewModel, WalksPanelViewModel>()
                .AddSingleton<ILocationActivityStatusViewModel, LocationActivityStatusViewModel>()

                .AddSingleton<IFetchBannerViewModel, FetchBannerViewModel>()

                .AddTransient<ILocationPairingLauncher, LocationPairingLauncher>()

                .AddTransient<IPhoneGeoLocationService, PhoneLocationService>()
                .AddTransient<IGeoLocationShim, XamarinEssentialsGeoLocationShim>()
                .AddTransient<IFindMyDogFixTrackingService, FindMyDogFixTrackingService>()

                .AddTransient<IWalksModelConverter, WalksModelConverter>()

                .AddSingleton<IDogMonitorService, DogMonitorService>()

                .AddSingleton<ILocationTimeLanguage, LocationTimeLanguage>()

                .AddSingleton<ILocationTabTimeLanguage, LocationTabTimeLanguage>()

                .AddSingleton<ILocationBannerTimeLanguage, LocationBannerTimeLanguage>()

                .AddTransient<DogFinderViewModel>()
                .AddTransient<IRotationFromAzimuthService, RotationFromAzimuthService>()
                .AddTransient<IAzimuthCalculator, ForwardAzimuthAzimuthCalculator>()
                .AddTransient<DogFinderView>()

                .AddTransient<FindMyDogMapView>()

                .AddTransient<IWalkDetailPageModel, WalkDetailPageModel>()

                .AddTransient<IGpsTransitionIndicatorViewModel, GpsTransitionIndicatorViewModel>();
        }

        /// <summary>
        /// Food follows the usual transient client pattern on ApiBaseUrl, with culture and
        /// application state. The recipe cache is a singleton, so one FoodRecipeCache is shared
        /// however many food clients are created.
        /// </summary>
        private static IServiceCollection AddFood(this IServiceCollection services)
        {
            return services.AddTransient<IFoodClientApi>(serviceProvider => new FoodClientApi(
                    new RestSharpHttpClient(new Uri(serviceProvider.GetRequiredService<IConfig>().ApiBaseUrl), serviceProvider.GetRequiredService<ILogger>(),
                        new ServiceApiResponseHandler(serviceProvider.GetRequiredService<ILogger>())),
                    serviceProvider.GetRequiredService<IStored<ITokenAuthCredentials>>(),
                    serviceProvider.GetRequiredService<ISerialisation>(), serviceProvider.GetRequiredService<IApplicationState>(),
                    serviceProvider.GetRequiredService<ICultureAccessor>(),
                    serviceProvider.GetRequiredService<ILogger>()))
                .AddSingleton<IFoodRecipeCache, FoodRecipeCache>();
        }

        /// <summary>
        /// Only the join-now page model is registered here, as transient, so every resolve gets a
        /// new one.
        /// </summary>
        private static IServiceCollection AddLife(this IServiceCollection services)
        {
            return services.AddTransient<IJoinNowPageModel, JoinNowPageModel>();
        }

        /// <summary>
        /// SignOutService is transient, so no instance carries anything from one sign-out to the
        /// next.
        /// </summary>
        private static IServiceCollection AddSignoutServices(this IServiceCollection services)
        {
            return services.AddTransient<ISignOutService, SignOutService>();
        }

        /// <summary>
        /// Both registrations are transient. The target page model is fixed by the generic
        /// argument, not by configuration.
        /// </summary>
        private static IServiceCollection AddPageServices(this IServiceCollection services)
        {
            // The sign-in navigator is closed over SideMenuDogLoadingFlyoutPageModel. That page
            // model decides where navigation lands after sign-in.
            return services.AddTransient<ISignInNavigator, SignInNavigator<SideMenuDogLoadingFlyoutPageModel>>()
                           .AddTransient<ISpecialStartPageProvider, SpecialStartPageProvider>();
        }

        /// <summary>
        /// PendingFetchUploadViewModel is a singleton, so the same instance is shown wherever
        /// pending uploads appear. FetchDataApi takes the token store, serialiser and state before
        /// its HTTP client, an argument order that differs from ActivityClientApi.
        /// </summary>
        private static IServiceCollection AddSynchronousFetchUpload(this IServiceCollection services)
        {
            // Fetch upload uses the same activity base URL but the legacy response handler. The
            // separate HTTP client keeps that handler and the 45-second timeout away from
            // ActivityClientApi.
            return services.AddTransient<IFetchDataApi>(serviceProvider => new FetchDataApi(serviceProvider.GetRequiredService<IStored<ITokenAuthCredentials>>(),
                    serviceProvider.GetRequiredService<ISerialisation>(),
                    serviceProvider.GetRequiredService<IApplicationState>(),
                    new RestSharpHttpClient(new Uri(serviceProvider.GetRequiredService<IConfig>().ActivityApiBaseUrl), serviceProvider.GetRequiredService<ILogger>(),
                        new LegacyApiResponseHandler(serviceProvider.GetRequiredService<ILogger>()), new HttpClientSettings
                        {
                            Timeout = TimePeriod.FromSeconds(45)
                        })))
                .AddSingleton<IPendingFetchUploadViewModel, PendingFetchUploadViewModel>();
        }

        /// <summary>
        /// The distance, average, best-day and days-in-range services are transient and rebuilt on
        /// each resolve. The two caches registered here are singletons. ITimedCacheFactory is
        /// transient, so every consumer gets its own factory object. The two summary panel view
        /// models are registered by concrete class.
        /// </summary>
        private static IServiceCollection AddSummaryTab(this IServiceCollection services)
        {
            // IActivityHistoryCache is also registered as a singleton in AddActivityData. A single
            // resolve uses whichever registration was added last; the caches are singletons, so
            // each type holds one shared instance.
            return services.AddTransient<IDistanceUnitService, DistanceUnitService>()
                .AddTransient<IDayDistanceService, DayDistanceService>()
                .AddTransient<ITotalDistanceService, TotalDistanceService>()
                .AddTransient<IDayPageDistanceService, DayPageDistanceService>()
                .AddTransient<IAverageDistanceService, AverageDistanceService>()
                .AddTransient<IAverageActivityBlockRetriever, AverageActivityBlockRetriever>()
                .AddSingleton<IActivityHistoryCache, ActivityHistoryCache>()
                .AddSingleton<IAverageActivityBlockCache, AverageActivityBlockCache>()
                .AddTransient<ITimedCacheFactory, TimedCacheFactory>()
                .AddTransient<IBestActivityBlockRetriver, BestActivityBlockRetriever>()
                .AddTransient<DistanceSummaryPanelViewModel>()
                .AddTransient<IBestDayService, BestDayService>()
                .AddTransient<IAverageDayService, AverageDayService>()
                .AddTransient<IDaysInRangeService, DaysInRangeService>()
                .AddTransient<ActivitySummaryPanelViewModel>();
        }

        /// <summary>
        /// Both gatekeeper types are transient, so two resolves of IFetchingGatekeeper never share
        /// an instance.
        /// </summary>
        private static IServiceCollection AddGateKeeper(this IServiceCollection services)
        {
            return services
                .AddTransient<IFetchingGatekeeper, FetchingGatekeeper>()
                .AddTransient<IGatekeeperStatusReporter, GatekeeperStatusReporter>();
        }

        /// <summary>
        /// A new FetchPairingErrorProcessor is built on each resolve.
        /// </summary>
        private static IServiceCollection AddFetchErrorProcessor(this IServiceCollection services)
        {
            return services.AddTransient<IFetchPairingErrorProcessor, FetchPairingErrorProcessor>();
        }

        /// <summary>
        /// RandomService is a singleton, so every consumer of IRandomService shares one instance.
        /// IProbabilityPicker is registered as two closed generic types, for string and for
        /// PostFetchFlow, so in this class only those two type arguments can be resolved. The three
        /// post-fetch view models are registered by concrete class and are transient.
        /// </summary>
        private static IServiceCollection AddPostFetch(this IServiceCollection services)
        {
            return services.AddTransient<IPostFetchFlowSelector, PostFetchFlowSelector>()
                .AddSingleton<IRandomService, RandomService>()
                .AddTransient<IProbabilityPicker<string>, ProbabilityPicker<string>>()
                .AddTransient<IProbabilityPicker<PostFetchFlow>, ProbabilityPicker<PostFetchFlow>>()
                .AddTransient<DoneFetchViewModel>()
                .AddTransient<PostFetchUploadFailedViewModel>()
                .AddTransient<PointsCalculationViewModel>();
        }

        /// <summary>
        /// The purchaser, plan provider, store product provider, billing verification factory and
        /// billing shim are singletons, so one of each is kept for the whole app. The
        /// advert-display checker and the plan API are transient. The plan API uses HandlerBaseUrl,
        /// which the remote message, image and push registration clients also use, each with its
        /// own HTTP client.
        /// </summary>
        private static IServiceCollection AddSubscriptionProducts(this IServiceCollection services)
        {
            return services.AddTransient<IAdvertDisplayCheckingService, AdvertDisplayCheckingService>()
                .AddSingleton<ISubscriptionPurchaser, SubscriptionPurchaser>()
                .AddSingleton<ISubscriptionProductPlanProvider, SubscriptionProductPlanProvider>()
                .AddSingleton<IStoreProductProvider, StoreProductProvider>()
                .AddSingleton<IBillingShimVerificationFactory, BillingShimVerificationFactory>()
                .AddSingleton<IBillingShim, BillingShim>()
                .AddTransient<ISubscriptionPlanApi>(serviceProvider => new SubscriptionPlanApi(
                    new RestSharpHttpClient(new Uri(serviceProvider.GetRequiredService<IConfig>().HandlerBaseUrl), serviceProvider.GetRequiredService<ILogger>(),
                        new ServiceApiResponseHandler(serviceProvider.GetRequiredService<ILogger>())),
                    serviceProvider.GetRequiredService<IStored<ITokenAuthCredentials>>(),
                    serviceProvider.GetRequiredService<ISerialisation>(),
                    serviceProvider.GetRequiredService<IApplicationState>(),
                    serviceProvider.GetRequiredService<ILogger>()));
        }

        /// <summary>
        /// Each closed RemoteMessageViewModel&lt;T&gt; maps to its own page model singleton, so
        /// every message of a given data type reuses one page model instance. The string-to-Type
        /// converter is the existing TypeCacheProfiles.Sdk object, which the container hands out as
        /// it is rather than constructing it. The processor, converter, page provider and
        /// deserialiser are singletons, while the three notification handlers, the startup handler
        /// and the API are transient.
        /// </summary>
        private static IServiceCollection AddRemoteMessages(this IServiceCollection services)
        {
            return services.AddTransient<ILostContactNotificationHandler, LostContactNotificationHandler>()
                .AddTransient<ILowBatteryNotificationHandler, LowBatteryNotificationHandler>()
                .AddTransient<ITierChangeHandler, TierChangeHandler>()
                .AddSingleton<RemoteMessageViewModel<LostContactRemoteMessageData>, LostContactNotificationPageModel>()
                .AddSingleton<RemoteMessageViewModel<LowBatteryRemoteMessageData>, LowBatteryNotificationPageModel>()
                .AddSingleton<RemoteMessageViewModel<TierChangeRemoteMessageData>, TierChangeNotificationPageModel>()
                .AddSingleton<IPageProvider, PageProvider>()
                .AddSingleton<IRemoteMessageViewModelProvider, RemoteMessageViewModelProvider>()
                .AddSingleton<ITypedObjectDeserialiser, TypedObjectDeserialiser>()
                .AddSingleton<ITryConvert<string, Type>>(TypeCacheProfiles.Sdk)
                .AddSingleton<IRemoteMessageProcessor, RemoteMessageProcessor>()
                .AddSingleton<IRemoteMessageToPageConverter, RemoteMessageToPageConverter>()
                .AddTransient<IRemoteMessageStartupHandler, RemoteMessageStartupHandler>()
                .AddTransient<IRemoteMessageApi>(serviceProvider => new RemoteMessageApi(
                    new RestSharpHttpClient(new Uri(serviceProvider.GetRequiredService<IConfig>().HandlerBaseUrl), serviceProvider.GetRequiredService<ILogger>(), new ServiceApiResponseHandler(serviceProvider.GetRequiredService<ILogger>())),
                    serviceProvider.GetRequiredService<ISerialisation>(), serviceProvider.GetRequiredService<ILogger>()));
        }

        /// <summary>
        /// ICultureAccessor is transient, and several client factories resolve it, so each client
        /// gets its own CurrentCultureAccessor. The ILocalisationProvider registered here is the
        /// one from AlviVel.Common.Localisation.
        /// </summary>
        private static IServiceCollection AddTiers(this IServiceCollection services)
        {
            // The container hands out the shared static resource manager rather than creating one.
            return services.AddSingleton<ILocalisationResourceManager>(r => ResourceManagers.Localisation)
                .AddTransient<ICultureAccessor, CurrentCultureAccessor>()
                .AddTransient<AlviVel.Common.Localisation.ILocalisationProvider, AlviVel.Common.Localisation.LocalisationProvider>();
        }

        /// <summary>
        /// All five are transient. DogProfilePageModel is registered by concrete class, so callers
        /// resolve the class itself and get a new page model each time.
        /// </summary>
        private static IServiceCollection AddModalPushers(this IServiceCollection services)
        {
            return services.AddTransient<IFetchModalPusher, FetchModalPusher>()
                .AddTransient<IUserProfileLauncher, UserProfileLauncher>()
                .AddTransient<IDogProfileLauncher, DogProfileLauncher>()
                .AddTransient<DogProfilePageModel>()
                .AddTransient<IPostEditDetailsWarningService, PostEditDetailsWarningService>();
        }

        /// <summary>
        /// All five prerequisite types are singletons, so the runner, provider, requester,
        /// view-model provider and actioner each keep one instance for the app's lifetime.
        /// </summary>
        private static IServiceCollection AddBluetoothPrerequisiteChecking(this IServiceCollection services)
        {
            return services.AddSingleton<ISystemServiceRequester, SystemServiceRequester>()
                .AddSingleton<IServiceCheckRunner, ServiceCheckRunner>()
                .AddSingleton<IPrerequisiteCheckProvider, PrerequisiteCheckProvider>()
                .AddSingleton<IBluetoothPrerequisiteViewModelProvider, BluetoothPrerequisiteViewModelProvider>()
                .AddSingleton<IBluetoothPrerequisiteActioner, BluetoothPrerequisiteActioner>();
        }

        /// <summary>
        /// The three device services are singletons. The settings API is a transient client that
        /// takes only the token store, serialiser and logger, with its own HTTP client on
        /// ApiBaseUrl and no application state or culture.
        /// </summary>
        private static IServiceCollection AdddDeviceService(this IServiceCollection services)
        {
            return services.AddSingleton<IDevicePlatformService, DevicePlatformService>()
                .AddSingleton<IDeviceSettingsService, DeviceSettingsService>()
                .AddSingleton<IDeviceIdService, DeviceIdService>()
                .AddTransient<ISettingsApi>(serviceProvider => new SettingsApi(
                    new RestSharpHttpClient(new Uri(serviceProvider.GetRequiredService<IConfig>().ApiBaseUrl), serviceProvider.GetRequiredService<ILogger>(),
                        new ServiceApiResponseHandler(serviceProvider.GetRequiredService<ILogger>())),
                    serviceProvider.GetRequiredService<IStored<ITokenAuthCredentials>>(),
                    serviceProvider.GetRequiredService<ISerialisation>(), serviceProvider.GetRequiredService<ILogger>()));
        }

        /// <summary>
        /// The user id store is a singleton, so every reader and writer of
        /// IStored&lt;Id&lt;DomainUser&gt;&gt; uses the same UserIdStore instance.
        /// </summary>
        private static IServiceCollection AddStore(this IServiceCollection services)
        {
            return services.AddSingleton<IStored<Id<DomainUser>>, UserIdStore>();
        }

        /// <summary>
        /// The forwarding factory compiles only because ICurrentChanger&lt;DomainDog&gt; is itself
        /// an IExternallyNotifyingChanger&lt;DomainDog&gt;. Its transient lifetime creates nothing
        /// new, since every call returns the singleton.
        /// </summary>
        private static IServiceCollection AddCurrentChangerService(this IServiceCollection services)
        {
            // CurrentDogService is the one singleton behind both current-dog interfaces. The
            // second registration forwards to the ICurrentChanger singleton instead of naming the
            // class again, so changes made through one interface are seen by listeners of the
            // other. Registering CurrentDogService directly for IExternallyNotifyingChanger would
            // create a separate instance with its own state.
            return services.AddSingleton<ICurrentChanger<DomainDog>, CurrentDogService>()
                .AddTransient<IExternallyNotifyingChanger<DomainDog>>(serviceProvider => serviceProvider.GetRequiredService<ICurrentChanger<DomainDog>>());
        }

        /// <summary>
        /// One LocalFileSystem instance backs IFileSystem for the whole app.
        /// </summary>
        private static IServiceCollection AddFileSystemService(this IServiceCollection services)
        {
            return services.AddSingleton<IFileSystem, LocalFileSystem>();
        }

        /// <summary>
        /// PlatformTime is the clock behind ITimeNow. The client secret token factory in
        /// AddNotifications resolves it, so the token reads time through this singleton.
        /// </summary>
        private static IServiceCollection AddTime(this IServiceCollection services)
        {
            return services.AddSingleton<ITimeNow, PlatformTime>();
        }

        /// <summary>
        /// One FormsMessenger is shared, so everything that resolves IMessenger holds the same
        /// object.
        /// </summary>
        private static IServiceCollection AddMessenger(this IServiceCollection services)
        {
            return services.AddSingleton<IMessenger, FormsMessenger>();
        }

        /// <summary>
        /// ILogger is a singleton. Most factories in this class call
        /// GetRequiredService&lt;ILogger&gt;() several times per resolve, and every call returns
        /// this one Logger.
        /// </summary>
        private static IServiceCollection AddLogger(this IServiceCollection services)
        {
            return services.AddSingleton<ILogger, Logger>();
        }

        private static IServiceCollection AddAlertDialogs(this IServiceCollection services)
        {
            // NotificationDialogService is registered by concrete type alongside the dialog
            // interface. It is one instance for the whole app.
            return services.AddSingleton<IAlertDialogs, AlertDialogs>()
                           .AddSingleton<NotificationDialogService>();
        }

        /// <summary>
        /// IApplicationState is requested by most API client factories and by the push registration
        /// factories. As a singleton it is one shared object, so every client built from it sees
        /// the same state.
        /// </summary>
        private static IServiceCollection AddApplicationState(this IServiceCollection services)
        {
            return services.AddSingleton<IApplicationState, ApplicationState>()
                .AddSingleton<IApplicationUserContext, MobileApplicationUserContext>();
        }

        /// <summary>
        /// One RefreshDogService is shared by every consumer of IRefreshDogService.
        /// </summary>
        private static IServiceCollection AddRefreshService(this IServiceCollection services)
        {
            return services.AddSingleton<IRefreshDogService, RefreshDogService>();
        }

        /// <summary>
        /// IAlviVelApiService resolves to a single AlviVelApiService for the provider's lifetime.
        /// </summary>
        private static IServiceCollection AddValvoLioervice(this IServiceCollection services)
        {
            return services.AddSingleton<IAlviVelApiService, AlviVelApiService>();
        }

        /// <summary>
        /// Registers only ILifePageCache, as a singleton shared by every consumer.
        /// </summary>
        private static IServiceCollection AddAwards(this IServiceCollection services)
        {
            return services.AddSingleton<ILifePageCache, LifePageCache>();
        }

        /// <summary>
        /// These three registrations compile only because CustomNewtonsoftSerialisation implements
        /// ISerialisation, ISerialise and IJsonTokenDeserialiser, since
        /// AddSingleton&lt;T&gt;(instance) requires a T.
        /// </summary>
        private static IServiceCollection AddSerialisation(this IServiceCollection services)
        {
            // A single serialiser instance is created eagerly and registered for three interfaces.
            // Every consumer of ISerialisation, ISerialise and IJsonTokenDeserialiser therefore
            // shares the same object and settings. Because it is built outside the container, the
            // container does not construct it.
            var serialisation = new CustomNewtonsoftSerialisation(new NewtonsoftJsonSerialiserShim());
            return services
                .AddSingleton<ISerialisation>(serialisation)
                .AddSingleton<ISerialise>(serialisation)
                .AddSingleton<IJsonTokenDeserialiser>(serialisation);
        }

        /// <summary>
        /// IBaseRepository&lt;Models.Monitor&gt; is resolved through IMonitorRepository, not
        /// through the database property. Replacing the IMonitorRepository registration therefore
        /// also changes what that base repository returns. The user base repository reads
        /// UserRepository from the database directly and does not follow IUserRepository.
        /// </summary>
        private static IServiceCollection AddDatabaseService(this IServiceCollection services)
        {
            // The repositories are not registered as their own types. Each resolve reads the
            // property from the singleton database, so consumers always get the database's own
            // repository objects. The registrations are transient, but the property is read again
            // on each resolve.
            return services.AddSingleton<IAlviVelDatabase, AlviVelDatabase>()
                .AddTransient<IUserRepository>(serviceProvider =>
                    serviceProvider.GetRequiredService<IAlviVelDatabase>().UserRepository)
                .AddTransient<IBaseRepository<Models.User>>(serviceProvider =>
                    serviceProvider.GetRequiredService<IAlviVelDatabase>().UserRepository)
                .AddTransient<IMonitorRepository>(serviceProvider =>
                    serviceProvider.GetRequiredService<IAlviVelDatabase>().MonitorRepository)
                .AddTransient<IBaseRepository<Models.Monitor>>(serviceProvider =>
                    serviceProvider.GetRequiredService<IMonitorRepository>())
                .AddTransient<IDogRepository>(serviceProvider =>
                    serviceProvider.GetRequiredService<IAlviVelDatabase>().DogRepository);
        }

        /// <summary>
        /// The image API is a singleton, so its factory runs once, and the ByteApiResponseHandler
        /// it resolves is kept for the provider's lifetime even though that handler is registered
        /// as transient. The handler is registered after ImageApi in the chain, which works because
        /// the factory runs only on first resolve. Any other consumer of
        /// IResponseHandler&lt;IRestResponse&gt; also receives ByteApiResponseHandler. The last
        /// registration names no service type, so it is keyed by the factory's return type,
        /// BackgroundTasks.
        /// </summary>
        private static IServiceCollection AddImageServices(this IServiceCollection services)
        {
            return services.AddSingleton<IImageSaver, LocalImageSaver>()
                .AddSingleton<IImageLocator, LocalImageLocator>()
                .AddTransient<IImageRequester, ServiceImageRequester>()
                .AddSingleton<IImageUrlCreator, ImageUrlCreator>()
                .AddSingleton<IImageApi>(serviceProvider => new ImageApi(
                    serviceProvider.GetRequiredService<IImageUrlCreator>(),
                    new RestSharpHttpClient(new Uri(serviceProvider.GetRequiredService<IConfig>().HandlerBaseUrl), serviceProvider.GetRequiredService<ILogger>(),
                        serviceProvider.GetRequiredService<IResponseHandler<IRestResponse>>())))
                .AddTransient<IResponseHandler<IRestResponse>, ByteApiResponseHandler>()
                .AddSingleton<IScreenDensityBucketCalculator, ScreenDensityBucketCalculator>()
                .AddTransient<ISponsorLogoService, SponsorLogoService>()
                .AddSingleton<IImageService, ImageService>()
                .AddTransient(serviceProvider =>
                    new BackgroundTasks(serviceProvider.GetRequiredService<ILogger>()));
        }

        /// <summary>
        /// IConnect resolves to one MobileConnect instance.
        /// </summary>
        private static IServiceCollection AddMobileConnectService(this IServiceCollection services)
        {
            return services.AddSingleton<IConnect, MobileConnect>();
        }

        /// <summary>
        /// The mapper factory runs on first resolve and adds
        /// ModelMappingProfile.AppModelMappingProfiles to the common mapper. Every later resolve
        /// returns that one IMap, which the activity client and dog repository facade factories
        /// depend on.
        /// </summary>
        private static IServiceCollection AddCommonMapper(this IServiceCollection services)
        {
            return services.AddSingleton<IMap>(c => CommonMapper.WithAdditionalProfiles(ModelMappingProfile.AppModelMappingProfiles));
        }

        /// <summary>
        /// PublicLinkHmacHasher is registered by concrete type, and its key and salt are read from
        /// IConfig once, on first resolve, so that instance never sees a later config change. The
        /// share request creator is transient and the referral code service is a singleton.
        /// </summary>
        private static IServiceCollection AddSocialSharing(this IServiceCollection services)
        {
            return services.AddTransient<IShareRequestCreator, ShareRequestCreator>()
                .AddSingleton(serviceProvider => new PublicLinkHmacHasher(
                    serviceProvider.GetRequiredService<IConfig>().PublicLinkHashKey,
                    serviceProvider.GetRequiredService<IConfig>().PublicLinkHashSalt))
                .AddSingleton<IShareReferralCode, ShareReferralCode>();
        }

        /// <summary>
        /// Push notifications, nudges and tag registration are set up here, mostly as singletons:
        /// one nudge handler, one push handler, one tag store and one registration state for the
        /// app. Two services come from other registrations instead of being built directly.
        /// IOccurrenceSdkPart comes from the SDK singleton in AddSdk, and
        /// IRepositoryFacade&lt;DomainDog&gt; wraps the encapsulated dog repository adapter
        /// registered in this same chain.
        /// </summary>
        private static IServiceCollection AddNotifications(this IServiceCollection services)
        {
            // The client secret token factory runs once. It wraps the configured secret in
            // NonEmptyString and casts it back to string, so whatever that type enforces applies
            // on first resolve. It passes a single audience and uses the default expiry period for
            // both period arguments. The dog repository facade gets an empty mutator sequence, so
            // it is built with no occurrence mutators. PushRegistrationState is registered by
            // concrete type and receives only IApplicationState.
            return services.AddSingleton<ICurrentNudgeService, CurrentNudgeService>()
                .AddSingleton<IFetchNudgeHandler, ModalPushingFetchNudgeHandler>()
                .AddSingleton<IPushNotificationHandler, PushNotificationHandler>()
                .AddTransient<IPushRegistrationApi>(serviceProvider =>
                    new PushRegistrationApi(
                        new RestSharpHttpClient(new Uri(serviceProvider.GetRequiredService<IConfig>().HandlerBaseUrl),
                            serviceProvider.GetRequiredService<ILogger>(),
                            new ServiceApiResponseHandler(serviceProvider.GetRequiredService<ILogger>())),
                        serviceProvider.GetRequiredService<ISerialisation>()))
                .AddSingleton<IClientSecretToken, ClientSecretToken>(serviceProvider =>
                    new ClientSecretToken(
                        serviceProvider.GetRequiredService<ITimeNow>(),
                        serviceProvider.GetRequiredService<ILogger>(),
                        new ClientSecretTokenSettings(
                            (string)new NonEmptyString(serviceProvider.GetRequiredService<IConfig>().ValvoLioecret),
                            new List<string> { (string)IdentitySettings.ValvoLioerviceAudience },
                            ClientSecretToken.DefaultTokenExpiryTimePeriod(), ClientSecretToken.DefaultTokenExpiryTimePeriod())))
                .AddTransient<IOccurrenceSdkPart>(serviceProvider =>
                    serviceProvider.GetRequiredService<IValvoLiodk>().Occurrences)
                .AddSingleton<ITagsRegistrationsProvider, TagsRegistrationsProvider>()
                .AddSingleton<IPushNotificationTagsFactory>(serviceProvider =>
                    new PushNotificationTagsFactory(serviceProvider.GetRequiredService<IApplicationState>()))
                .AddSingleton<ITagRegistrationStore, TagRegistrationStore>()
                .AddTransient<IRepositoryFacade<DomainDog>>(serviceProvider =>
                    new DogRepositoryFacade<Models.Dog>(serviceProvider.GetRequiredService<IAsyncEncapsulatedRepository<DogBasic, Models.Dog>>(), Enumerable.Empty<IOccurrencesMutator<DogBasic>>(), serviceProvider.GetRequiredService<IMap>()))
                .AddTransient<IAsyncEncapsulatedRepository<DogBasic, Models.Dog>, DogEncapsulatedRepositoryAdapter>()
                .AddSingleton<IStored<PushRegistration>, PushRegistrationStore>()
                .AddSingleton<PushRegistrationState>(serviceProvider => new PushRegistrationState(serviceProvider.GetRequiredService<IApplicationState>()))
                .AddTransient<IPushRegistrationService, PushRegistrationService>()
                .AddTransient<IPushRegistrationUpdaterService, FetchNudgesRegistrationUpdaterService>()
                .AddSingleton<IFetchNudgeService, FetchNudgeService>()
                .AddSingleton<IFetchNudgeModalPusher, FetchNudgeModalPusher>()
                .AddTransient<INudgeCooldownService, NudgeCooldownService>();
        }

        /// <summary>
        /// The class is written as Services.CurrentApplication.CurrentApplication because, inside
        /// AlviVel.Mobile, a bare CurrentApplication names the AlviVel.Mobile.CurrentApplication
        /// namespace. One instance serves the whole app.
        /// </summary>
        private static IServiceCollection AddCurrentApplication(this IServiceCollection services)
        {
            return services.AddSingleton<ICurrentApplication, Services.CurrentApplication.CurrentApplication>();
        }

        /// <summary>
        /// The award client factory resolves this invoker, so every award client shares one
        /// XamarinEssentialsMainThreadInvoker.
        /// </summary>
        private static IServiceCollection AddUIThreadHandlers(this IServiceCollection services)
        {
            return services.AddSingleton<IMainThreadInvoker, XamarinEssentialsMainThreadInvoker>();
        }

        /// <summary>
        /// Both calculators are singletons. The DistanceCalculator and IDistanceCalculator aliases
        /// at the top tie these names to AlviVel.Common.DistanceCalculation.Calculators.
        /// </summary>
        private static IServiceCollection AddDistanceCalculation(this IServiceCollection services)
        {
            return services.AddSingleton<IDistanceCalculator, DistanceCalculator>()
                .AddSingleton<IStrideLengthCalculator, StrideLengthCalculator>();
        }

        /// <summary>
        /// The profile component service and the ProfileComponentViewModels class are singletons.
        /// Each component view model is transient and registered by concrete class, so every
        /// resolve returns a new instance. The panel view models are transient interface mappings,
        /// with IOtherOwnersPanelViewModel mapped to SharedOwnershipPanelViewModel.
        /// </summary>
        private static IServiceCollection AddEditProfileDependencies(this IServiceCollection services)
        {
            return services.AddSingleton<IProfileComponentService, ProfileComponentService>()
                .AddSingleton<ProfileComponentViewModels>()
                .AddTransient<GuardComponentViewModel>()
                .AddTransient<GuardAlreadyDidComponentViewModel>()
                .AddTransient<GuardSomeoneElseComponentViewModel>()
                .AddTransient<LetsGoComponentViewModel>()
                .AddTransient<NameComponentViewModel>()
                .AddTransient<SexNeuteredComponentViewModel>()
                .AddTransient<BreedComponentViewModel>()
                .AddTransient<PhotoComponentViewModel>()
                .AddTransient<DateOfBirthComponentViewModel>()
                .AddTransient<WeightComponentViewModel>()
                .AddTransient<WeightWizardComponentViewModel>()
                .AddTransient<PackVisibilityComponentViewModel>()
                .AddTransient<HomeLocationComponentViewModel>()
                .AddTransient<InsuranceComponentViewModel>()
                .AddTransient<ExerciseGoalComponentViewModel>()
                .AddTransient<ReadyForGoalComponentViewModel>()
                .AddTransient<GrabYourAlviVelComponentViewModel>()
                .AddTransient<DontLoseItComponentViewModel>()
                .AddTransient<AllDoneComponentViewModel>()
                .AddTransient<AlviVelLifeComponentViewModel>()
                .AddTransient<IRemoveDogService, RemoveDogService>()
                .AddTransient<ShareOwnershipPageModel>()
                .AddTransient<IDogProfilePanelViewModelCollection, DogProfilePanelViewModelCollection>()
                .AddTransient<ISponsorPanelViewModel, SponsorPanelViewModel>()
                .AddTransient<IInsurancePanelViewModel, InsurancePanelViewModel>()
                .AddTransient<IHomeLocationPanelViewModel, HomeLocationPanelViewModel>()
                .AddTransient<IMonitorPanelViewModel, MonitorPanelViewModel>()
                .AddTransient<IOtherOwnersPanelViewModel, SharedOwnershipPanelViewModel>()
                .AddTransient<IPackVisibilityPanelViewModel, PackVisibilityPanelViewModel>()
                .AddTransient<ILifePanelViewModel, LifePanelViewModel>()
                .AddTransient<IDateOfBirthPanelViewModel, DateOfBirthPanelViewModel>()
                .AddTransient<IExerciseGoalPanelViewModel, ExerciseGoalPanelViewModel>()
                .AddTransient<IWeightPanelViewModel, WeightPanelViewModel>()
                .AddTransient<ISexNeuteredPanelViewModel, SexNeuteredPanelViewModel>()
                .AddTransient<IBreedPanelViewModel, BreedPanelViewModel>();
        }

        /// <summary>
        /// DogSelectorPageModel stays a singleton, so one page model instance is reused wherever
        /// the dog selector is resolved. The pull-to-refresh strategy is transient.
        /// </summary>
        private static IServiceCollection AddSharedPageModels(this IServiceCollection services)
        {
            // This singleton registration for BodyConditionManagerPageModel is followed later by a
            // transient one in AddViewModelManagers. A single resolve uses the later, transient
            // registration.
            return services.AddSingleton<DogSelectorPageModel>()
                .AddSingleton<BodyConditionManagerPageModel>()
                .AddTransient<IPullToRefreshStrategy, PullToRefreshStrategy>();
        }

        /// <summary>
        /// RegionRestrictionService is transient, so a new instance is built on each resolve.
        /// </summary>
        private static IServiceCollection AddRestrictionServices(this IServiceCollection services)
        {
            return services.AddTransient<IRegionRestrictionService, RegionRestrictionService>();
        }

        /// <summary>
        /// One MainTreadScaleAccessor instance backs IScreenScaleAccessor for the app.
        /// </summary>
        private static IServiceCollection AddDisplayScaleAccessor(this IServiceCollection services)
        {
            return services.AddSingleton<IScreenScaleAccessor, MainTreadScaleAccessor>();
        }

        /// <summary>
        /// IApplicationLifecycle is a shared singleton, while IAlviVelApplicationLifecycle is
        /// transient, so each resolve of the latter creates a new object.
        /// </summary>
        private static IServiceCollection AddLifecycleHelpers(this IServiceCollection services)
        {
            return services.AddSingleton<IApplicationLifecycle, ApplicationLifecycle>()
                .AddTransient<IAlviVelApplicationLifecycle, AlviVelApplicationLifecycle>();
        }

        /// <summary>
        /// All six facades are singletons, so every page and service uses the same facade objects.
        /// Any transient dependency injected into a facade is created once and kept.
        /// </summary>
        private static IServiceCollection AddFacades(this IServiceCollection services)
        {
            return services.AddSingleton<IUserFacade, UserFacade>()
                .AddSingleton<IDomainDogFacade, DomainDogFacade>()
                .AddSingleton<IDogFacade, DogFacade>()
                .AddSingleton<IDomainMonitorFacade, DomainMonitorFacade>()
                .AddSingleton<IMonitorFacade, MonitorFacade>()
                .AddSingleton<IBreedFacade, BreedFacade>();
        }

        /// <summary>
        /// All five navigation and modal services are singletons, so there is one modal service,
        /// one navigation state helper and one page finder for the app. The page finder is the
        /// Xamvvm Forms implementation.
        /// </summary>
        private static IServiceCollection AddFlowServices(this IServiceCollection services)
        {
            return services
                .AddSingleton<IDogChangeActionMarshaller, DogChangeActionMarshaller>()
                .AddSingleton<IModalService, ModalService>()
                .AddSingleton<INavigationStateHelper, NavigationStateHelper>()
                .AddSingleton<INavigationAnimationService, NavigationAnimationService>()
                .AddSingleton<IPageFinder, XamvvmFormsPageFinder>();
        }

        /// <summary>
        /// The mobile ILocalisationProvider is fully qualified because two interfaces with that
        /// name are imported. IPlatformTimeZone maps to PlatformTime as a transient, so it never
        /// shares the ITimeNow singleton registered by AddTime.
        /// </summary>
        private static IServiceCollection AddProviders(this IServiceCollection services)
        {
            // ILocalisationProvider is also registered in AddTiers. Because AddProviders runs
            // later, this transient registration is the one used for a single resolve; both appear
            // in an IEnumerable resolve.
            return services
                .AddTransient<IResourceManager, ResourceManagerShim>()
                .AddTransient<IMotivationalMessages, LocalisedMotivationalMessages>()
                .AddTransient<AlviVel.Mobile.Interfaces.Connections.Localize.ILocalisationProvider, Services.Localize.LocalisationProvider>()
                .AddTransient<ILocalisedDateTimeProvider, LocalisedDateTimeProvider>()
                .AddTransient<ITimeZoneNameConverter, IanaTimeZoneNameConverter>()
                .AddTransient<IDogTimeZoneInfoGetter, DogTimeZoneInfoGetter>()
                .AddTransient<ITimeZoneInfoGetter, TimeZoneInfoGetter>()
                .AddTransient<IPlatformTimeZone, PlatformTime>();
        }

        /// <summary>
        /// Transient, so every API client factory that resolves
        /// IStored&lt;ITokenAuthCredentials&gt; gets its own StoredAuthCredentials object.
        /// </summary>
        private static IServiceCollection AddTokenAuthentication(this IServiceCollection services)
        {
            return services
                .AddTransient<IStored<ITokenAuthCredentials>, StoredAuthCredentials>();
        }

        private static IServiceCollection AddViewModelManagers(this IServiceCollection services)
        {
            // This is added after AddSharedPageModels, so for a single resolve it takes precedence
            // over the singleton registration there. Each resolve gets a new page model.
            return services
                .AddTransient<BodyConditionManagerPageModel>();
        }

        /// <summary>
        /// One IValvoLiodk serves the app. The IOccurrenceSdkPart registration in AddNotifications
        /// reads its Occurrences property on every resolve.
        /// </summary>
        private static IServiceCollection AddSdk(this IServiceCollection services)
        {
            return services
                .AddSingleton<IValvoLiodk, ValvoLiodk>();
        }

        /// <summary>
        /// Dependencies only available for in debug mode
        /// </summary>
        /// <returns>The <see cref="IServiceCollection"/>.</returns>
        public static IServiceCollection AddDebugDependencies(this IServiceCollection services)
        {
            // Only the debug path adds IOutput. If both the debug and release helpers are called,
            // whichever ILogAdapter was registered later answers single resolves.
            return services.AddDebugLogAdapter();
        }

        /// <summary>
        /// Dependencies only available for in release mode
        /// </summary>
        /// <returns>The <see cref="IServiceCollection"/>.</returns>
        public static IServiceCollection AddReleaseDependencies(this IServiceCollection services)
        {
            // Registers the release ILogAdapter singleton and no IOutput.
            return services.AddReleaseLogAdapter();
        }

        /// <summary>
        /// Both registrations are singletons, so console logging uses one writer and one adapter.
        /// </summary>
        private static IServiceCollection AddDebugLogAdapter(this IServiceCollection services)
        {
            // Debug logging writes through IOutput to the console. IOutput is registered only in
            // this debug path.
            return services.AddSingleton<IOutput, ConsoleWriter>()
                .AddSingleton<ILogAdapter, LogToConsoleAdapter>();
        }

        /// <summary>
        /// The release path has only this adapter singleton and no console writer.
        /// </summary>
        private static IServiceCollection AddReleaseLogAdapter(this IServiceCollection services)
        {
            return services.AddSingleton<ILogAdapter, RaygunLogAdapter>();
        }
    }
}
