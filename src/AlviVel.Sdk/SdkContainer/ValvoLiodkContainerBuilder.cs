/*
 * Collects service registrations into one Microsoft dependency injection collection and turns them
 * into the SDK's service provider. Most methods apply their registrations at once and return the
 * builder, so calls chain. The client id, scopes, clock and culture accessor are instead held in
 * fields and read during Build. Build then adds the SDK's own APIs, stores, serialisation,
 * mutators, localisation, selectors, facades and parts, builds the provider and resolves every
 * type in SdkResolvableTypes, so a missing registration fails at Build rather than on first use. A
 * later registration of the same service type is the one a single resolution returns, so call
 * order decides which registration wins.
 */
namespace AlviVel.Sdk.SdkContainer
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;
    using NullFX.Guard;
    using AlviVel.Common.Authentication;
    using AlviVel.Common.Basic;
    using AlviVel.Common.Client;
    using AlviVel.Common.Client.API;
    using AlviVel.Common.Client.Auth;
    using AlviVel.Common.Client.Interfaces;
    using AlviVel.Common.Client.Resiliency;
    using AlviVel.Common.Client.Rest;
    using AlviVel.Common.Client.Service;
    using AlviVel.Common.Client.SQLite;
    using AlviVel.Common.Collections.MultiQueues;
    using AlviVel.Common.Collections.Queue;
    using AlviVel.Common.DataSync;
    using AlviVel.Common.DataSync.Records;
    using AlviVel.Common.DataSync.Storage;
    using AlviVel.Common.Domain;
    using AlviVel.Common.Domain.Badges;
    using AlviVel.Common.Domain.Badges.Text;
    using AlviVel.Common.Domain.Life;
    using AlviVel.Common.Domain.Life.Tariffs;
    using AlviVel.Common.Evolution;
    using AlviVel.Common.Facade;
    using AlviVel.Common.Interfaces.Mapping;
    using AlviVel.Common.Interfaces.Storage;
    using AlviVel.Common.Interfaces.Storage.Async;
    using AlviVel.Common.Legacy.DTO;
    using AlviVel.Common.Localisation;
    using AlviVel.Common.Localisation.Culture;
    using AlviVel.Common.Logging;
    using AlviVel.Common.Monad;
    using AlviVel.Common.Mutator;
    using AlviVel.Common.Storage;
    using AlviVel.Common.Storage.LiteDB;
    using AlviVel.Common.Storage.Table;
    using AlviVel.Common.Support;
    using AlviVel.Common.Support.Naming;
    using AlviVel.Common.Time;
    using AlviVel.Common.UpdateTracking;
    using AlviVel.Sdk.Configuration;
    using AlviVel.Sdk.Context;
    using AlviVel.Sdk.Mutator;
    using AlviVel.Sdk.Parts;
    using AlviVel.Sdk.Parts.Deprecated;
    using AlviVel.Sdk.Parts.Legacy;
    using AlviVel.Sdk.Repository;
    using AlviVel.Sdk.Resources;
    using ResourceManagers = AlviVel.Sdk.Resources.ResourceManagers;
    using AlviVel.Common.Extensions;
    using Microsoft.Extensions.DependencyInjection;
    using AlviVel.Common.DataTransfer;
    using AlviVel.Common.Interfaces;
    using AlviVel.Common.Mapping;
    using AlviVel.Common.Serialisation;
    using AlviVel.Common.Shared.Platform;
    using AlviVel.Common.Mapping.Profiles;
    using AlviVel.Common.Shared;
    using AlviVel.Common.Shared.Serialisation;
    using AlviVel.Common.State;
    using AlviVel.Common.Support.AppVersioning;
    using Dog = AlviVel.Common.Legacy.DTO.Dog;
    using User = AlviVel.Common.Legacy.DTO.User;

    /// <summary>
    /// Fluent builder whose public methods take the host's storage, authentication, logging and
    /// platform pieces, while the internal methods and Build add the SDK's own services; a builder
    /// is meant to end in one call to Build.
    /// </summary>
    public class ValvoLiodkContainerBuilder
    {
        /// <summary>
        /// Held until Build, where RegisterApiDefinitions requires them to be non-empty before
        /// registering the auth API.
        /// </summary>
        private IEnumerable<string> _scopes;
        private string _clientId;
        /// <summary>
        /// Single collection that every Register call and every Build step writes into; nothing
        /// reaches the provider except through it.
        /// </summary>
        private readonly IServiceCollection _serviceCollection = new ServiceCollection();
        /// <summary>
        /// Default culture source, replaced by OverrideCultureAccessor and only registered in
        /// RegisterOptionalOverridden, so the last override before Build is the one used.
        /// </summary>
        private ICultureAccessor _cultureAccessor = new CurrentCultureAccessor();
        /// <summary>
        /// Default clock, replaced by OverrideTimeNow; it is registered at Build and also read by
        /// the client secret token factory each time that token is resolved.
        /// </summary>
        private ITimeNow _timeNow = new PlatformTime();

        /// <summary>
        /// Connection factory, context and context interface are all singletons, so every consumer
        /// of ISqLiteDbContext shares the one context, created on first resolution from the factory
        /// and logger.
        /// </summary>
        public ValvoLiodkContainerBuilder SetupSqlLiteStorage([NotNull] NonEmptyString connectionKey) =>
            Register(sc =>
            {
                sc.AddSingleton<ISqLiteConnectionFactory>(p => new SqLiteDbConnectionFactory(connectionKey));
                sc.AddSingleton(p => SqLiteDbContext.Create(p.GetService<ISqLiteConnectionFactory>(),
                    p.GetService<ILogger>()));
                // Forwards the interface to the concrete singleton instead of creating a second
                // context.
                sc.AddSingleton<ISqLiteDbContext>(p => p.GetService<SqLiteDbContext>());
            });

        /// <summary>
        /// The host's user context is registered as given, and the handler is built by the
        /// container on first resolution.
        /// </summary>
        public ValvoLiodkContainerBuilder AddApplicationContext([NotNull] IApplicationUserContext context)
        {
            return Register(sc =>
            {
                sc.AddSingleton(context);
                sc.AddSingleton<IApplicationContextHandler, ApplicationContextHandler>();
            });
        }

        /// <summary>
        /// Because a single resolution returns the last registration, this replaces the handler
        /// from AddApplicationContext only when it is called after it.
        /// </summary>
        internal ValvoLiodkContainerBuilder OverrideApplicationContextHandler(IApplicationContextHandler contextHandler) =>
            Register(sc => sc.AddSingleton(contextHandler));

        /// <summary>
        /// The delegate itself is registered as the service, and
        /// Func&lt;Task&lt;UserCredentials&gt;&gt; is in SdkResolvableTypes, so Build throws unless
        /// this method has been called.
        /// </summary>
        public ValvoLiodkContainerBuilder AddLoginFunction([NotNull] Func<Task<UserCredentials>> loginFunction) => 
            Register(sc => sc.AddSingleton(loginFunction));

        /// <summary>
        /// Registered as transient but the factory returns the captured instance, so every
        /// resolution yields the same extractor.
        /// </summary>
        public ValvoLiodkContainerBuilder AddTableQueryExtractor<T>(ITableQueryExtractor<T> extractor) =>
            Register(sc => sc.AddTransient(p => extractor));

        /// <summary>
        /// UseLiteDbOccurrenceStorage also registers ITableQueryGenerator; whichever of the two is
        /// called later is what the badge mutator and other consumers receive.
        /// </summary>
        public ValvoLiodkContainerBuilder AddTableQueryGenerator(ITableQueryGenerator tableQueryGenerator) => 
            Register(sc => sc.AddTransient(p => tableQueryGenerator));

        /// <summary>
        /// Registers the concrete facade and exposes it as IRepositoryFacade of the entity type;
        /// the constraint on T guarantees the cast in the forwarding factory succeeds.
        /// </summary>
        public ValvoLiodkContainerBuilder AddRepositoryFacade<T, TIdentifiable>()  where T : IRepositoryFacade<TIdentifiable> where TIdentifiable : class, IIdentifiable =>
            Register(sc =>
            {
                sc.AddTransient(typeof(T));
                sc.AddTransient<IRepositoryFacade<TIdentifiable>>(p => (IRepositoryFacade<TIdentifiable>)p.GetService(typeof(T)));
            });

        /// <summary>
        /// Lets the SDK supply a ready factory in place of a container-built facade type.
        /// </summary>
        internal ValvoLiodkContainerBuilder AddRepositoryFacade<T>(Func<IServiceProvider, IRepositoryFacade<T>> repositoryFacadeFactory) where T : class, IIdentifiable =>
            Register(sc => sc.AddTransient(repositoryFacadeFactory));

        /// <summary>
        /// Convenience form of AddEncapsulatedRepository that builds a SQLite repository from the
        /// shared context, mapper, logger and clock, so SetupSqlLiteStorage and AddMapper are
        /// expected to be registered too.
        /// </summary>
        public ValvoLiodkContainerBuilder AddSqLiteEncapsulatedRepository<TSyncable, TStored>() where TStored : class, IStorableEntity, new() where TSyncable : class, ISyncable =>
            AddEncapsulatedRepository(p => new SqLiteSyncableObjectRepository<TSyncable, TStored>(p.GetService<ISqLiteDbContext>(), p.GetService<IMap>(), p.GetService<ILogger>(), p.GetService<ITimeNow>()));

        /// <summary>
        /// The single factory is the only place a repository is created; the other registrations
        /// forward to it, so each resolution of any of these interfaces makes a new repository.
        /// </summary>
        public ValvoLiodkContainerBuilder AddEncapsulatedRepository<TSyncable, TStored>([NotNull] Func<IServiceProvider, IAsyncEncapsulatedRepository<TSyncable, TStored>> repository) where TStored : class, IStorableEntity, new() where TSyncable : class, ISyncable =>
            Register(sc =>
            {
                sc.AddTransient(repository);
                // These forwards return the encapsulated repository itself, cast to its narrower
                // read, write and id-lookup interfaces.
                sc.AddTransient<IAsyncRepository<TSyncable>>(p => p.GetService<IAsyncEncapsulatedRepository<TSyncable, TStored>>());
                sc.AddTransient<IAsyncWritableRepository<TSyncable>>(p => p.GetService<IAsyncEncapsulatedRepository<TSyncable, TStored>>());
                sc.AddTransient<IAsyncSpecifiedIdReadableRepository<Guid, TSyncable>>(p => p.GetService<IAsyncEncapsulatedRepository<TSyncable, TStored>>());
                // The readable view is the only one wrapped: the adapter combines the encapsulated
                // repository with the mapper, presumably to turn stored entities into syncable
                // objects.
                sc.AddTransient<IAsyncReadableRepository<TSyncable>>(p => new ReadableAsyncRepositoryAdapter<TSyncable, TStored>(p.GetService<IAsyncEncapsulatedRepository<TSyncable, TStored>>(), p.GetService<IMap>()));
            });

        /// <summary>
        /// Only stores the values; nothing is registered until Build, which throws if the client id
        /// is null or empty or the scopes are empty.
        /// </summary>
        public ValvoLiodkContainerBuilder UseClientIdAndScopes(string clientId, IEnumerable<string> scopes)
        {
            _clientId = clientId;
            _scopes = scopes;
            return this;
        }

        public ValvoLiodkContainerBuilder UseClientSecretToken([NotNull] NonEmptyString clientSecret)
        {
            // The lambda reads _timeNow when the token is resolved, not when this method runs, so
            // a later OverrideTimeNow still reaches the token; the audience list holds one entry
            // and expiry and skew use ClientSecretToken's defaults.
            return Register(sc => sc.AddTransient<IClientSecretToken>(cs => new ClientSecretToken(_timeNow, cs.GetService<ILogger>(), new ClientSecretTokenSettings(clientSecret, new List<string> { IdentitySettings.ValvoLioerviceAudience }, ClientSecretToken.DefaultTokenExpiryTimePeriod(), ClientSecretToken.DefaultClockSkewTimePeriod()))));
        }

        public ValvoLiodkContainerBuilder UseRuntimeVersion([NotNull] IRuntimeVersion runtimeVersion) =>
            Register(sc => sc.AddSingleton(runtimeVersion));

        /// <summary>
        /// Registers the string representation of a <seealso cref="ITokenAuthCredentials"/>. If
        /// registered the SDK will load the credentials for retrieving/refreshing authenticated
        /// requests.
        ///
        /// Although optional, obtaining a refresh token requires the user to login which is
        /// invasive, and can be prevented by using existing stored credentials.
        /// </summary>
        public ValvoLiodkContainerBuilder UseStoredCredentials(IStored<ITokenAuthCredentials> tokenAuthCredentials) =>
            Register(sc => sc.AddSingleton(tokenAuthCredentials));

        /// <summary>
        /// The API factories in RegisterApiDefinitions read the legacy, data and auth urls from
        /// this object whenever an API is resolved, so it has to be registered before those APIs
        /// are used.
        /// </summary>
        public ValvoLiodkContainerBuilder AddBaseUrls([NotNull] ValvoLiodkBaseUrls baseUrls) =>
            Register(sc => sc.AddSingleton(baseUrls));

        public ValvoLiodkContainerBuilder AddMapper(IMap mapper) =>
            Register(sc => sc.AddSingleton(mapper));

        /// <summary>
        /// Each ILogger resolution builds a new Logger around the same adapter; the forward keeps
        /// ILogger and Logger from needing separate factories.
        /// </summary>
        public ValvoLiodkContainerBuilder UseLogAdapter([NotNull] ILogAdapter adapter) =>
            Register(sc =>
            {
                sc.AddTransient(p => new Logger(adapter));
                sc.AddTransient<ILogger>(p => p.GetService<Logger>());
            });

        public ValvoLiodkContainerBuilder UseConnectivity([NotNull] IConnect connect) =>
            Register(sc => sc.AddSingleton(connect));

        /// <summary>
        /// Sets up a lite database for the sdk partitioned store.
        /// </summary>
        /// <param name="key">The lite database connection.</param>
        /// <returns>The builder.</returns>
        public ValvoLiodkContainerBuilder UseLiteDbPartitionStore([NotNull] LiteDbConnectionKey key) =>
            UsePartitionStore(p => new LiteDbPartitionedStore(p.GetService<ILogger>(), key, LiteDbBsonMappingProfile.ForPartitionedStore(p.GetService<TypeCache>())));

        /// <summary>
        /// Transient, so every IPartitionedStore consumer, including the badges part, gets a fresh
        /// store from the factory.
        /// </summary>
        internal ValvoLiodkContainerBuilder UsePartitionStore(Func<IServiceProvider, IPartitionedStore> factory) =>
            Register(sc => sc.AddTransient(factory));

        public ValvoLiodkContainerBuilder UseLiteDbOccurrenceStorage([NotNull] LiteDbConnectionKey key)
        {
            Register(sc =>
            {
                // One query engine type serves both as generator and as LiteDB query extractor,
                // but being transient, each forwarded resolution gets its own engine.
                sc.AddTransient<LiteDbQueryEngine>();
                sc.AddTransient<ITableQueryGenerator>(p => p.GetService<LiteDbQueryEngine>());
                sc.AddTransient<ITableQueryExtractor<LiteDB.Query>>(p => p.GetService<LiteDbQueryEngine>());
            });

            // The repository gets the occurrence table name selector registered in RegisterStores
            // and the shared TypeCache, which is used twice: directly and to build the BSON
            // mapping profile.
            return UseOccurrenceStorage(p => new LiteDbOccurrenceRepository(key,
                p.GetService<ISerialisation>(),
                p.GetService<ILogger>(),
                p.GetService<TypeCache>(),
                LiteDbBsonMappingProfile.ForOccurrenceStorage(p.GetService<TypeCache>()),
                p.GetService<IMap>(),
                p.GetService<IConditionalSelector<TypeQualifier, NonEmptyString>>()));
        }

        /// <summary>
        /// As with the encapsulated repository, one factory creates the tabular repository and the
        /// readable and writable interfaces forward to it, one new instance per resolution.
        /// </summary>
        internal ValvoLiodkContainerBuilder UseOccurrenceStorage(Func<IServiceProvider, ITabularRepository<IOccurrenceRecord<object>, IOccurrenceEntity, IOccurrence<object>>> factory) =>
            Register(sc =>
            {
                sc.AddTransient(factory);
                sc.AddTransient<ITabularReadableRepository<IOccurrenceEntity, IOccurrence<object>>>(p => p.GetService<ITabularRepository<IOccurrenceRecord<object>, IOccurrenceEntity, IOccurrence<object>>>());
                sc.AddTransient<IAsyncWritableRepository<IOccurrenceRecord<object>>>(p => p.GetService<ITabularRepository<IOccurrenceRecord<object>, IOccurrenceEntity, IOccurrence<object>>>());
            });

        /// <summary>
        /// The LiteDB repository needs nothing from the container, so its factory ignores the
        /// provider.
        /// </summary>
        public ValvoLiodkContainerBuilder AddLiteDbUploadQueueRepository([NotNull] LiteDbConnectionKey key) =>
            AddUploadQueueRepository(p => new LiteDbRepository<JsonQueueItem>(key, LiteDbBsonMappingProfile.UploadQueue()));

        /// <summary>
        /// Singleton, so the factory runs at most once and every consumer shares one upload queue
        /// repository.
        /// </summary>
        internal ValvoLiodkContainerBuilder AddUploadQueueRepository(Func<IServiceProvider, IRepository<JsonQueueItem>> factory) =>
            Register(sc => sc.AddSingleton(factory));

        /// <summary>
        /// Stored in the field rather than registered, so repeated calls simply replace the clock
        /// and only the final one is registered at Build.
        /// </summary>
        public ValvoLiodkContainerBuilder OverrideTimeNow([NotNull] ITimeNow timeNow)
        {
            _timeNow = timeNow;
            return this;
        }

        public ValvoLiodkContainerBuilder OverrideCultureAccessor([NotNull] ICultureAccessor cultureAccessor)
        {
            _cultureAccessor = cultureAccessor;
            return this;
        }

        /// <summary>
        /// Order matters: API definitions go first so the client id check fails before anything
        /// else is added, and the overridable clock and culture accessor are registered after all
        /// SDK services, just before the provider is built and checked.
        /// </summary>
        internal IServiceProvider Build()
        {
            RegisterApiDefinitions();
            RegisterStores();
            RegisterSerialisation();
            RegisterEvolution();
            RegisterMutators();
            RegisterLocalisation();
            RegisterDataSyncVersion();
            RegisterSelectors();
            RegisterMapping();
            RegisterFacades();
            SetupSdkParts();
            RegisterOptionalOverridden();
            return EnsureMinimumRegistrations();
        }

        /// <summary>
        /// Builds the provider from everything collected so far and resolves each type in
        /// SdkResolvableTypes, discarding the results.
        /// </summary>
        private IServiceProvider EnsureMinimumRegistrations()
        {
            var serviceProvider = _serviceCollection.BuildServiceProvider();

            foreach (var type in SdkResolvableTypes)
            {
                // Throws when a type has no registration or its constructor dependencies cannot be
                // resolved; singletons created here are kept and reused afterwards.
                serviceProvider.GetRequiredService(type);
            }

            return serviceProvider;
        }

        private void RegisterFacades()
        {
            // Points and Tariff facades are registered through the public generic method, so hosts
            // use the same path for their own facades.
            AddRepositoryFacade<PointsFacade, Points>()
                .AddRepositoryFacade<TariffFacade, Tariff>();
        }

        private void RegisterMapping()
        {
            _serviceCollection.AddTransient<LegacyMapper>();
        }

        private void RegisterDataSyncVersion()
        {
            // Device details are fixed for the NetStandard platform, with the manufacturer-style
            // fields given as text placeholders.
            var version = new DeviceVersion(ApplicationPlatform.NetStandard, "Unknown", "Unknown");

            // Singleton built on first resolution, combining the fixed device version, the host's
            // runtime version (null if UseRuntimeVersion was never called) and the SDK package
            // version.
            _serviceCollection.AddSingleton(p =>
                new DataSyncVersion(new AppInformation(version, p.GetService<IRuntimeVersion>(),
                    SdkBuildInformation.PackageVersion)));
        }

        private void RegisterOptionalOverridden()
        {
            // Registered at Build so the value is whatever the last OverrideTimeNow set, or the
            // PlatformTime default.
            Register(sc => sc.AddSingleton(_timeNow));
            Register(sc => sc.AddSingleton(_cultureAccessor));

            Register(sc =>
            {
                sc.AddTransient<IResilientFileOperations, ResilientFileOperations>();
            });
        }

        private void RegisterApiDefinitions()
        {
            // Each API gets its own RestSharp client pointed at its base url, with a response
            // handler matching that API; transient registration means a new client per resolution.
            _serviceCollection.AddTransient<IResultAlviVelApi>(p =>
                new LegacyApi(
                    new RestSharpHttpClient(p.GetService<ValvoLiodkBaseUrls>().LegacyApi,
                        p.GetService<ILogger>(),
                        new LegacyApiResponseHandler(p.GetService<ILogger>())),
                    p.GetService<ISerialisation>()));

            _serviceCollection.AddTransient<IDataApi>(p =>
                new DataApi(new RestSharpHttpClient(p.GetService<ValvoLiodkBaseUrls>().DataApi,
                        p.GetService<ILogger>(),
                        new DataApiResponseHandler(p.GetService<ILogger>())),
                    p.GetService<IConvert<TypeQualifier, Type>>(), p.GetService<ISerialisation>(), p.GetService<ILogger>()));

            // Checked after the legacy and data APIs are added but before the auth API, which
            // needs the id and scopes at construction.
            if (string.IsNullOrEmpty(_clientId) || !_scopes.Any())
            {
                throw new InvalidOperationException("ClientId and/or Scopes not set.");
            }

            // The auth API captures the builder's current client id and scopes, so
            // UseClientIdAndScopes must have been called before Build.
            _serviceCollection.AddTransient<IAuthApi>(p =>
                new AuthApi(
                    new RestSharpHttpClient(p.GetService<ValvoLiodkBaseUrls>().AuthApi,
                        p.GetService<ILogger>(),
                        new AuthRestSharpResponseHandler(p.GetService<ILogger>())),
                    p.GetService<ILogger>(), _clientId, _scopes, p.GetService<ISerialisation>(), ""));

            _serviceCollection.AddTransient<IResultHandler, AuthenticatedFunctionHandler>();
            _serviceCollection.AddTransient<IClientSyncProcessor, ClientSyncProcessor>();
        }

        private void RegisterStores()
        {
            // The concrete selector is registered on its own, and the interface registration below
            // makes the container build a selector for IConditionalSelector as well.
            _serviceCollection.AddSingleton<OccurrenceTableNameSelector>();
            _serviceCollection.AddSingleton<IQueue<UploadPackage>, UploadQueue>();
            // Badge queues keyed by Guid are a singleton, so the badges part and anything else
            // resolving them share the same queued badges.
            _serviceCollection.AddSingleton<IKeyedQueues<Guid, Badge>, KeyedQueues<Guid, Badge>>();
            _serviceCollection.AddSingleton<IConditionalSelector<TypeQualifier, NonEmptyString>, OccurrenceTableNameSelector>();
            _serviceCollection.AddTransient<ISpecifiedIdReadableRepository<Guid, LineItem>, LineItemRepository>();
        }

        private void RegisterSerialisation()
        {
            Common.Extensions.ServiceCollectionExtensions.AddSerialisation(_serviceCollection, ResourceManagers.Localisation);

            // TypeCache is built once from the SDK's type profiles and also serves as the
            // TypeQualifier-to-Type converter, so both names resolve to the same cache.
            _serviceCollection.AddSingleton(p => new TypeCache(TypeCacheProfiles.Sdk.Select(t => t.Value)));
            _serviceCollection.AddSingleton<IConvert<TypeQualifier, Type>>(p => p.GetService<TypeCache>());
        }

        private void RegisterEvolution()
        {
            _serviceCollection.AddSingleton<TrackingUpdater>();
            // Each evolver is created with the shared clock and logger and tagged as the app
            // component.
            _serviceCollection.AddTransient<IEvolver>(p => new Evolver(p.GetService<ITimeNow>(), p.GetService<ILogger>(), ApplicationComponent.App));
        }

        private void RegisterMutators()
        {
            // Singleton list, so the awarded badges mutator, its table name and its readable
            // repository are resolved once and kept for the provider's lifetime; the list of
            // concrete mutators is accepted through interface covariance.
            _serviceCollection.AddSingleton<IEnumerable<IOccurrencesMutator<DogBasic>>>(p =>
                new List<OccurrencesMutator<DogBasic>>
                {
                    new AwardedBadgesMutator(p.GetRequiredService<IConditionalSelector<TypeQualifier, NonEmptyString>>().SelectUsing(new TypeQualifier(typeof(DogBasic))),
                        p.GetRequiredService<ITabularReadableRepository<IOccurrenceEntity, 
                        IOccurrence<object>>>(), (nan, id, property) => p.GetService<ITableQueryGenerator>()
                        .GeneratePropertyQuery(nan, id, property))
                });

            // Memberships have no mutators, but an empty list is registered so consumers get an
            // empty sequence.
            _serviceCollection.AddSingleton<IEnumerable<IOccurrencesMutator<MembershipBasic>>>(p =>
                new List<IOccurrencesMutator<MembershipBasic>>());

        }

        private void RegisterLocalisation()
        {
            // Every resolution returns the same static resource manager.
            _serviceCollection.AddTransient<ILocalisationResourceManager>(p => ResourceManagers.Localisation);
            _serviceCollection.AddTransient<ILocalisationProvider, LocalisationProvider>();
            _serviceCollection.AddTransient<Common.Awards.IGoalStreakFormatter, Common.Awards.GoalStreakFormatter>();
            // The method group registers a Func<CultureInfo, BadgeFormatter> as the service, which
            // the badges part resolves to format badges per culture.
            _serviceCollection.AddTransient(BadgeFormatterImplementationFactory);
        }

        private void RegisterSelectors()
        {
            // Both selectors receive the root provider so they can look up repositories and
            // facades lazily; the interfaces forward to the same singletons.
            _serviceCollection.AddSingleton(p => new SdkRepositorySelector(p));
            _serviceCollection.AddSingleton<IRepositorySelector>(p => p.GetService<SdkRepositorySelector>());

            _serviceCollection.AddSingleton(p => new SdkRepositoryFacadeSelector(p));
            _serviceCollection.AddSingleton<IFacadeSelection>(p => p.GetService<SdkRepositoryFacadeSelector>());

        }

        private void SetupSdkParts()
        {
            _serviceCollection.AddTransient<DataSyncPart>();
            _serviceCollection.AddTransient<IDomainSdkPart, DomainSdkPart>();
            _serviceCollection.AddTransient<IOccurrenceSdkPart, OccurrenceSdkPart>();
            _serviceCollection.AddTransient<IVersionSdkPart, VersionSdkPart>();

#pragma warning disable CS0618
            // DogsSdkPart is wired by hand with the legacy dogs part, tracking updater, sync
            // processor and occurrence repository; GetService passes null for any optional
            // dependency, such as stored credentials, that was never registered.
            _serviceCollection.AddTransient<IValvoLiodkPart<Common.Domain.Dog>, DogsSdkPart>(p =>
                new DogsSdkPart(p.GetService<ILegacySdkPart<Dog>>(),
                    p.GetService<TrackingUpdater>(), p.GetService<IClientSyncProcessor>(),
                    p.GetService<IMap>(), p.GetService<ISerialisation>(), p.GetService<ITimeNow>(),
                    p.GetService<ILogger>(), p.GetService<ITabularRepository<IOccurrenceRecord<object>, IOccurrenceEntity, IOccurrence<object>>>(), 
                    p.GetService<IAsyncReadableRepository<DogBasic>>(), p.GetService<IEnumerable<IOccurrencesMutator<DogBasic>>>(),
                    p.GetService<IApplicationContextHandler>(), p.GetService<IStored<ITokenAuthCredentials>>()));
#pragma warning restore CS0618
            // The legacy part talks to the legacy API through the authenticated result handler and
            // stored credentials.
            _serviceCollection.AddTransient<ILegacySdkPart<Dog>, LegacyDogsSdkPart>(p =>
                new LegacyDogsSdkPart(p.GetService<IResultHandler>(),
                    p.GetService<IResultAlviVelApi>(), p.GetService<IStored<ITokenAuthCredentials>>(),
                    p.GetService<IApplicationContextHandler>()));
#pragma warning disable CS0618

            _serviceCollection.AddTransient<IValvoLiodkPart<Common.Domain.User>, UsersSdkPart>();
            _serviceCollection.AddTransient<ILegacySdkPart<User>, LegacyUsersSdkPart>();
#pragma warning restore CS0618
            // The badges part needs the partitioned store, which only UseLiteDbPartitionStore or
            // UsePartitionStore register, and the culture-based badge formatter factory.
            _serviceCollection.AddTransient<IValvoLiodkBadgesPart, BadgesSdkPart>(p => new BadgesSdkPart(p.GetService<ILogger>(), p.GetService<IPartitionedStore>(), p.GetService<IKeyedQueues<Guid, Badge>>(), p.GetService<Func<CultureInfo, BadgeFormatter>>(), p.GetService<IApplicationContextHandler>()));
        }
        
        /// <summary>
        /// Each time the delegate runs it builds a provider for the culture it is given, and all
        /// three strategy selectors share that one provider.
        /// </summary>
        private static Func<CultureInfo, BadgeFormatter> BadgeFormatterImplementationFactory(IServiceProvider serviceProvider)
        {
            return c =>
            {
                // A new provider per call pins localisation to the requested culture instead of
                // the shared culture accessor.
                var provider = new LocalisationProvider(serviceProvider.GetService<ILocalisationResourceManager>(), new GivenCultureAccessor(c));
                return new BadgeFormatter(
                    new BadgeDescriptionFormatStrategySelector(provider),
                    new BadgeTitleFormatStrategySelector(provider, new Common.Awards.GoalStreakFormatter(provider)),
                    new ProgressMessageFormatStrategySelector(provider)
                );
            };
        }

        /// <summary>
        /// Always gives the culture it was built with.
        /// </summary>
        private class GivenCultureAccessor : ICultureAccessor
        {
            /// <summary>
            /// Fixed at construction; the accessor never reads the current culture of the thread.
            /// </summary>
            private readonly CultureInfo _culture;

            public GivenCultureAccessor(CultureInfo culture)
            {
                _culture = culture;
            }

            public CultureInfo GetCurrentCulture() => _culture;
        }

        /// <summary>
        /// Applies the action to the collection immediately, so registrations land in the order the
        /// builder methods are called.
        /// </summary>
        private ValvoLiodkContainerBuilder Register(Action<IServiceCollection> action)
        {
            action(_serviceCollection);
            return this;
        }

        /// <summary>
        /// Types that are requested to be resolved eagerly by the container in EnsureMinimumRegistrations().
        /// </summary>
        internal static readonly Type[] SdkResolvableTypes =
        {
#pragma warning disable CS0618
            typeof(IValvoLiodkPart<Common.Domain.Dog>), typeof(ILegacySdkPart<Dog>), typeof(IValvoLiodkPart<Common.Domain.User>), typeof(IValvoLiodkBadgesPart),
            typeof(IDomainSdkPart), typeof(IOccurrenceSdkPart), typeof(Func<Task<UserCredentials>>), typeof(DataSyncPart), typeof(IApplicationContextHandler),
            typeof(IVersionSdkPart)
#pragma warning restore CS0618
        };
    }
}
