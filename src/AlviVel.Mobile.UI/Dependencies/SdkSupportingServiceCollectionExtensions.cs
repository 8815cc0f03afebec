/*
 * Registers the services the SDK relies on with a Microsoft dependency-injection collection:
 * repositories and facades, LiteDB and SQLite storage, REST API clients, serialisation,
 * localisation, sync version data and a few helpers. AddSdkSupportingServices is the single public
 * entry, and it chains private helpers that each add registrations and return the same collection.
 * Almost nothing is built while registering; the lambdas run only when a provider resolves the
 * service. Many registrations forward an interface to a concrete type by resolving that type
 * again, so whether instances are shared depends on the lifetime of each registration.
 */
using Microsoft.Extensions.DependencyInjection;
using AlviVel.Common.Authentication;
using AlviVel.Common.Basic;
using AlviVel.Common.Client.API;
using AlviVel.Common.Client.Auth;
using AlviVel.Common.Client.Rest;
using AlviVel.Common.Client.Service;
using AlviVel.Common.ClientSecretTokenAuth.Client;
using AlviVel.Common.Collections.Queue;
using AlviVel.Common.DataSync;
using AlviVel.Common.DataSync.Records;
using AlviVel.Common.DataSync.Storage;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Fetching;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.DataTransfer;
using AlviVel.Common.DistanceCalculation;
using AlviVel.Common.Extensions;
using AlviVel.Common.Facade;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Interfaces.Storage.Async;
using AlviVel.Common.Localisation;
using AlviVel.Common.Logging;
using AlviVel.Common.Mapping;
using AlviVel.Common.Mapping.Profiles;
using AlviVel.Common.Mutator;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.DataTransfer;
using AlviVel.Common.Shared.Platform;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Storage;
using AlviVel.Common.Storage.LiteDB;
using AlviVel.Common.Storage.Table;
using AlviVel.Common.Support;
using AlviVel.Common.Support.AppVersioning;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Time;
using AlviVel.Common.UpdateTracking;
using AlviVel.Mobile.Client.Resiliency;
using AlviVel.Mobile.Client.SqLite;
using AlviVel.Mobile.DataAccess.EncapsulatedDatabase.Domain;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Services.Auth;
using AlviVel.Mobile.UI.Services.RemoteMessage;
using AlviVel.Mobile.UI.Services.RemoteMessage.Modal;
using AlviVel.Sdk.Auth;
using AlviVel.Sdk.Configuration;
using AlviVel.Sdk.Dependencies;
using AlviVel.Sdk.Parts;
using System;
using System.Collections.Generic;
using System.Linq;
using ClientSecretToken = AlviVel.Common.Authentication.ClientSecretToken;
using ClientSecretTokenSettings = AlviVel.Common.Authentication.ClientSecretTokenSettings;
using IClientSecretToken = AlviVel.Common.Authentication.IClientSecretToken;

namespace AlviVel.Mobile.UI.Dependencies
{
    /// <summary>
    /// Static holder for the extension methods; only AddSdkSupportingServices is reachable from
    /// outside, and every helper returns its input collection so calls can be chained.
    /// </summary>
    public static class SdkSupportingServiceCollectionExtensions
    {
        /// <summary>
        /// File name handed to ISqlitePathProvider to build the SQLite path. Changing it makes the
        /// app open a different database file, and data in the old file is no longer read.
        /// </summary>
        private static string DbFileName = "AlviVelPet2.db3";

        /// <summary>
        /// Extension entry point that adds every registration in one chain and returns the same
        /// collection. Order matters only where a service type is registered twice, since single
        /// resolution in Microsoft DI uses the last registration.
        /// </summary>
        public static IServiceCollection AddSdkSupportingServices(this IServiceCollection services)
        {
            // Repositories come first, then storage, API clients and the rest;
            // AddInternalDependencies runs last. IFileDeleter is added both in
            // AddLiteDbPartitionStore and in AddFileDeleter, and both map to FileDeleter, so
            // single resolution gives a FileDeleter either way. The ValvoLiodkBaseUrls singleton
            // reads IConfig once on first resolution, and new Uri throws if any of the three
            // configured strings is null or not an absolute URI.
            return services
                .AddRepositories()
                .AddLiteDbOccurrenceStorage(AlviVelApplication.OccurrenceStoreKey)
                .AddLiteDbPartitionStore(AlviVelApplication.PartitionStoreKey)
                .SetupSqlLiteStorage()
                .AddApiDefinitions(clientId: "AlviVelApp",
                    scopes: new List<string>() { "AlviVelApi", "offline_access", "AlviVelLocationService" }
                )
                .AddStores()
                .AddSerialisation()
                .AddEvolution()
                .AddMutators()
                .AddLocalisation()
                .AddDataSyncVersion()
                .AddMapping()
                .AddFacades()
                .AddFileDeleter()
                .AddTransient<IOccurrencesSyncState, ApplicationState>()
                .AddTransient<IReAuthPrompter, ReAuthPrompter>()
                // The SDK asks for credentials when a refresh is refused. The app asks the user to sign in
                // again on the password-check modal, which stores the new tokens itself, so the request
                // that asked fails.
                .AddTransient<Func<System.Threading.Tasks.Task<AlviVel.Sdk.UserCredentials>>>(serviceProvider => async () =>
                {
                    // The prompt is awaited fully before the throw, so the sign-in modal has
                    // finished before the caller sees the failure.
                    await serviceProvider.GetRequiredService<IReAuthPrompter>().PromptToReAuth();
                    // The delegate never returns credentials; its task always faults with this
                    // exception, which reaches whatever code awaited it.
                    throw new InvalidOperationException("The user is asked to sign in again.");
                })
                .AddSingleton(
                    serviceProvider => new ValvoLiodkBaseUrls(
                        new Uri(serviceProvider.GetRequiredService<AlviVel.Mobile.DataAccess.Config.IConfig>().AuthBaseUrl),
                        new Uri(serviceProvider.GetRequiredService<AlviVel.Mobile.DataAccess.Config.IConfig>().ApiBaseUrl),
                        new Uri(serviceProvider.GetRequiredService<AlviVel.Mobile.DataAccess.Config.IConfig>().HandlerBaseUrl)
                    )
                )
                .AddTransient<IClientSecretToken>(sp => new ClientSecretToken(
                    sp.GetService<ITimeNow>(),
                    sp.GetService<ILogger>(),
                    new ClientSecretTokenSettings(
                        new NonEmptyString(sp.GetService<AlviVel.Mobile.DataAccess.Config.IConfig>().ValvoLioecret),
                        new List<string>()
                        {
                            IdentitySettings.ValvoLioerviceAudience,
                            IdentitySettings.AlviVelExternalApiAudience
                        })))
                .AddSingleton<Func<IServiceProvider, ITeardownableDocumentRepository>>()
                .AddTransient<OccurrenceStorageAccessor>()
                .AddSingleton(serviceProvider => new RemoteMessageDelegate(serviceProvider.GetRequiredService<IRemoteMessageProcessor>()))
                .AddTransient<IResilientFileOperations, ResilientFileOperations>()
                .AddInternalDependencies();
        }

        /// <summary>
        /// Maps basic models to mobile models through encapsulated repositories, and adds typed
        /// facades for domain entities plus the LiteDB upload queue.
        /// </summary>
        private static IServiceCollection AddRepositories( this IServiceCollection services )
        {
            // Each encapsulated repository factory resolves its adapter, and the adapters are
            // registered as singletons at the end of this chain. That placement works because the
            // factories run at resolution time, not here. One adapter instance therefore backs
            // every resolution of its repository.
            return services
                .AddEncapsulatedRepository<Common.Basic.DogBasic, AlviVel.Mobile.Models.Dog>(
                    serviceProvider => serviceProvider.GetRequiredService<DogEncapsulatedRepositoryAdapter>()
                )
                .AddEncapsulatedRepository<Common.Basic.UserBasic, AlviVel.Mobile.Models.User>(
                    serviceProvider => serviceProvider.GetRequiredService<UserEncapsulatedRepositoryAdapter>()
                )
                .AddEncapsulatedRepository<Common.Basic.MonitorBasic, AlviVel.Mobile.Models.Monitor>(
                    serviceProvider => serviceProvider.GetRequiredService<MonitorEncapsulatedRepositoryAdapter>()
                )
                .AddRepositoryFacade<DogRepositoryFacade<AlviVel.Mobile.Models.Dog>, AlviVel.Common.Domain.Dog>()
                .AddRepositoryFacade<UserRepositoryFacade<AlviVel.Mobile.Models.User>, AlviVel.Common.Domain.User>()
                .AddRepositoryFacade<MonitorRepositoryFacade, AlviVel.Common.Domain.Monitor>()
                .AddRepositoryFacade<WebMembershipRepositoryFacade<AlviVel.Mobile.Client.Entities.WebMembershipSqLiteEntity>, WebMembership>()
                .AddRepositoryFacade<SubscriptionPlanMembershipRepositoryFacade<AlviVel.Mobile.Client.Entities.SubscriptionPlanMembershipSqLiteEntity>, SubscriptionPlanMembership>()
                .AddLiteDbUploadQueueRepository(AlviVelApplication.UploadQueueKey)
                .AddTransient<IAsyncReadableRepository<AlviVel.Common.Domain.Dog>, AlviVel.Mobile.DataAccess.EncapsulatedDatabase.Domain.DomainDogRepositoryAdapter>()
                .AddTransient<IAsyncReadableRepository<AlviVel.Common.Domain.User>, AlviVel.Mobile.DataAccess.EncapsulatedDatabase.Domain.DomainUserRepositoryAdapter>()
                .AddSingleton<DogEncapsulatedRepositoryAdapter>()
                .AddSingleton<UserEncapsulatedRepositoryAdapter>()
                .AddSingleton<MonitorEncapsulatedRepositoryAdapter>();
        }

        /// <summary>
        /// Builds the SQLite path from DbFileName, then a connection factory, then a single shared
        /// database context.
        /// </summary>
        private static IServiceCollection SetupSqlLiteStorage(this IServiceCollection services)
        {
            // GetService returns null when a type is not registered. If ISqlitePathProvider is
            // missing, the connection factory lambda throws NullReferenceException on first
            // resolution. ISqLiteDbContext forwards to the SqLiteDbContext singleton, so both
            // service types give the same context instance.
            return services
               .AddSingleton<ISqLiteConnectionFactory>(serviceProvider => new SqLiteDbConnectionFactory(
                   serviceProvider.GetService<ISqlitePathProvider>().GetSqLiteFilePath(DbFileName)
               ))
               .AddSingleton(serviceProvider => SqLiteDbContext.Create(
                   serviceProvider.GetService<ISqLiteConnectionFactory>(),
                   serviceProvider.GetService<ILogger>()
               ))
               .AddSingleton<ISqLiteDbContext>(serviceProvider => serviceProvider.GetService<SqLiteDbContext>());
        }

        /// <summary>
        /// Singleton FileDeleter registered under IFileDeleter; it is the last such registration in
        /// the main chain.
        /// </summary>
        private static IServiceCollection AddFileDeleter(this IServiceCollection services)
        {
            return services
                .AddSingleton<AlviVel.Common.Storage.IFileDeleter, FileDeleter>();
        }

        /// <summary>
        /// Facades for Affiliations, Fetches and DogDistanceAdjustments, each added as a transient
        /// concrete type plus its IRepositoryFacade interface.
        /// </summary>
        private static IServiceCollection AddFacades( this IServiceCollection services )
        {
            return services
                .AddRepositoryFacade<AffiliationsFacade, Affiliations>()
                .AddRepositoryFacade<FetchesFacade, Fetches>()
                .AddRepositoryFacade<DogDistanceAdjustmentsFacade, DogDistanceAdjustments>();
        }

        /// <summary>
        /// LegacyMapper is transient, so each consumer receives a new instance.
        /// </summary>
        private static IServiceCollection AddMapping( this IServiceCollection services )
        {
            return services
                .AddTransient<LegacyMapper>();
        }

        /// <summary>
        /// Supplies the DataSyncVersion singleton that combines device, runtime and SDK package
        /// versions.
        /// </summary>
        private static IServiceCollection AddDataSyncVersion( this IServiceCollection services )
        {
            // Built once when registering and captured by the factory. The platform is fixed to
            // Android, and both version strings are the literal "Unknown" whatever device runs the
            // app.
            var deviceVersion = new DeviceVersion(platform: ApplicationPlatform.Android, "Unknown", "Unknown");

            // IRuntimeVersion is fetched with GetService, so if it is not registered,
            // AppInformation receives null rather than an exception being thrown here.
            return services
                .AddSingleton(serviceProvider => new DataSyncVersion(
                    new AppInformation(
                        deviceVersion,
                        serviceProvider.GetService<AlviVel.Common.DataSync.IRuntimeVersion>(),
                        SdkBuildInformation.PackageVersion
                    )
                ));
        }

        /// <summary>
        /// The resource manager lambda returns ResourceManagers.Localisation on each resolution.
        /// This is the same source that AddSerialisation passes to the serialisation setup.
        /// </summary>
        private static IServiceCollection AddLocalisation( this IServiceCollection services )
        {
            return services
                .AddTransient<ILocalisationResourceManager>((serviceProvider) => ResourceManagers.Localisation)
                .AddTransient<ILocalisationProvider, LocalisationProvider>();
        }

        /// <summary>
        /// Sets the occurrence mutator lists for three basic types.
        /// </summary>
        private static IServiceCollection AddMutators( this IServiceCollection services )
        {
            // Each IEnumerable registration is an empty list singleton. Microsoft DI serves a
            // direct request for that exact IEnumerable type from this explicit registration, so
            // consumers receive no mutators. The DogBasic list holds the concrete
            // OccurrencesMutator type and is accepted through IEnumerable covariance.
            return services
                .AddSingleton<IEnumerable<IOccurrencesMutator<DogBasic>>>(
                    serviceProvider => new List<OccurrencesMutator<DogBasic>>()
                )
                .AddSingleton<IEnumerable<IOccurrencesMutator<WebMembershipBasic>>>(
                    serviceProvider => new List<IOccurrencesMutator<WebMembershipBasic>>())
                .AddSingleton<IEnumerable<IOccurrencesMutator<SubscriptionPlanMembershipBasic>>>(
                    serviceProvider => new List<IOccurrencesMutator<SubscriptionPlanMembershipBasic>>()
                );
        }

        /// <summary>
        /// TrackingUpdater is a singleton, so one instance holds any state it keeps for the app's
        /// lifetime.
        /// </summary>
        private static IServiceCollection AddEvolution( this IServiceCollection services )
        {
            return services
                .AddSingleton<TrackingUpdater>();
        }

        /// <summary>
        /// Calls the AddSerialisation overload that takes a resource manager; it has a different
        /// signature, so this is not recursion.
        /// </summary>
        private static IServiceCollection AddSerialisation( this IServiceCollection services )
        {
            // The IConvert<TypeQualifier, Type> registration forwards to the container's
            // TypeCache. DataApi and occurrence storage therefore convert type qualifiers with the
            // same cache that builds the LiteDB mapping profiles.
            return services
                .AddSerialisation(
                    resourceManager: ResourceManagers.Localisation
                )
                .AddSingleton(serviceProvider => TypeCacheProfiles.Sdk)
                .AddSingleton<IConvert<TypeQualifier, System.Type>>(serviceProvider => serviceProvider.GetService<TypeCache>());
        }

        /// <summary>
        /// Sets up upload queueing and how occurrence types are mapped to table names.
        /// </summary>
        private static IServiceCollection AddStores( this IServiceCollection services )
        {
            // OccurrenceTableNameSelector is registered twice as a singleton: once as itself and
            // once as IConditionalSelector. Microsoft DI keeps one instance per registration, so
            // resolving the class and resolving the interface can give two different objects.
            return services
                .AddSingleton<OccurrenceTableNameSelector>()
                .AddSingleton<IQueue<UploadPackage>, ConcurrentRepositoryUploadQueue>()
                .AddSingleton<IConditionalSelector<TypeQualifier, NonEmptyString>, OccurrenceTableNameSelector>();
        }

        /// <summary>
        /// Adds the legacy, data and auth API clients plus the sync processor. clientId and scopes
        /// are captured by the AuthApi lambda and reused for every client it builds. With the
        /// values passed in, "AlviVelApp" and three scopes, the guard below passes.
        /// </summary>
        private static IServiceCollection AddApiDefinitions( this IServiceCollection services, string clientId, IEnumerable<string> scopes )
        {
            // Fails while registering rather than on the first auth call. A null or empty
            // clientId, or an empty scopes sequence, throws InvalidOperationException; a null
            // scopes argument makes Any throw ArgumentNullException first.
            if ( string.IsNullOrEmpty( clientId ) || !scopes.Any() )
                throw new InvalidOperationException( $"ClientId and/or Scopes not set." );

            // Each API client is transient and builds its own RestSharpHttpClient on every
            // resolution. The base URL comes from the ValvoLiodkBaseUrls singleton, and each
            // client gets its own response handler.
            return services
                .AddTransient<AlviVel.Common.Client.API.IResultAlviVelApi>( serviceProvider => new LegacyApi(
                    new RestSharpHttpClient(
                        baseUrl: serviceProvider.GetService<ValvoLiodkBaseUrls>().LegacyApi,
                        serviceProvider.GetService<ILogger>(),
                        new LegacyApiResponseHandler( serviceProvider.GetService<ILogger>() )
                    ),
                    serviceProvider.GetService<AlviVel.Common.Shared.Serialisation.ISerialisation>()
                ) )
                .AddTransient<AlviVel.Common.DataSync.IDataApi>( serviceProvider => new DataApi(
                    new RestSharpHttpClient(
                        baseUrl: serviceProvider.GetService<ValvoLiodkBaseUrls>().DataApi,
                        serviceProvider.GetService<ILogger>(),
                        new ServiceApiResponseHandler( serviceProvider.GetService<ILogger>() )
                    ),
                    serviceProvider.GetService<IConvert<TypeQualifier, System.Type>>(),
                    serviceProvider.GetService<AlviVel.Common.Shared.Serialisation.ISerialisation>(),
                    serviceProvider.GetService<ILogger>()
                ) )
                .AddTransient<AlviVel.Common.Client.Auth.IAuthApi>( serviceProvider => new AuthApi(
                    new RestSharpHttpClient(
                        baseUrl: serviceProvider.GetService<ValvoLiodkBaseUrls>().AuthApi,
                        serviceProvider.GetService<ILogger>(),
                        new AuthRestSharpResponseHandler( serviceProvider.GetService<ILogger>() )
                    ),
                    serviceProvider.GetService<ILogger>(),
                    clientId,
                    scopes,
                    serviceProvider.GetService<AlviVel.Common.Shared.Serialisation.ISerialisation>(),
                    ""
                ) )
                .AddSingleton<AlviVel.Common.DataSync.IClientSyncProcessor, Common.Client.ClientSyncProcessor>();
        }

        /// <summary>
        /// Adds IFileDeleter and a transient LiteDB partition store keyed by the given connection
        /// key.
        /// </summary>
        private static IServiceCollection AddLiteDbPartitionStore( this IServiceCollection services, Common.Storage.LiteDB.LiteDbConnectionKey key )
        {
            // Every resolution builds a new LiteDbPartitionedStore with the same key, and a
            // mapping profile built from the container's TypeCache.
            return services
                .AddSingleton<AlviVel.Common.Storage.IFileDeleter, FileDeleter>()
                .UsePartitionStore(serviceProvider => new LiteDbPartitionedStore(
                    serviceProvider.GetService<ILogger>(),
                    key,
                    LiteDbBsonMappingProfile.ForPartitionedStore(serviceProvider.GetService<AlviVel.Common.Serialisation.TypeCache>())
                ));
        }

        /// <summary>
        /// Registers the factory as a transient IPartitionedStore; the generic type argument is
        /// inferred from the factory's return type.
        /// </summary>
        private static IServiceCollection UsePartitionStore( this IServiceCollection services, Func<IServiceProvider, IPartitionedStore> factory )
        {
            return services
                .AddTransient(factory);
        }

        /// <summary>
        /// Wires LiteDB occurrence storage: a query engine under two interfaces, and a repository
        /// built from serialisation, type cache, mapping and the table-name selector.
        /// </summary>
        private static IServiceCollection AddLiteDbOccurrenceStorage( this IServiceCollection services, Common.Storage.LiteDB.LiteDbConnectionKey key )
        {
            // LiteDbQueryEngine is transient, so resolving ITableQueryGenerator and
            // ITableQueryExtractor each creates a separate engine instead of sharing one.
            return services
                .AddTransient<LiteDbQueryEngine>()
                .AddTransient<ITableQueryGenerator>(serviceProvider => serviceProvider.GetService<LiteDbQueryEngine>())
                .AddTransient<ITableQueryExtractor<LiteDB.Query>>(serviceProvider => serviceProvider.GetService<LiteDbQueryEngine>())
                .UseOccurrenceStorage(serviceProvider => new LiteDbOccurrenceRepository(
                    key,
                    serviceProvider.GetService<AlviVel.Common.Shared.Serialisation.ISerialisation>(),
                    serviceProvider.GetService<ILogger>(),
                    serviceProvider.GetService<TypeCache>(),
                    LiteDbBsonMappingProfile.ForOccurrenceStorage( serviceProvider.GetService<TypeCache>() ),
                    serviceProvider.GetService<IMap>(),
                    serviceProvider.GetService<IConditionalSelector<TypeQualifier, NonEmptyString>>()
                ));
        }

        /// <summary>
        /// Exposes one occurrence repository factory under its full tabular interface, a readable
        /// interface and an async writable interface.
        /// </summary>
        private static IServiceCollection UseOccurrenceStorage( this IServiceCollection services, Func<IServiceProvider, ITabularRepository<IOccurrenceRecord<object>, IOccurrenceEntity, IOccurrence<object>>> factory )
        {
            // The readable and writable registrations resolve the tabular repository again.
            // Because all three are transient, each interface resolution creates a new
            // LiteDbOccurrenceRepository.
            return services
                .AddTransient(factory)
                .AddTransient<ITabularReadableRepository<IOccurrenceEntity, IOccurrence<object>>>(
                    serviceProvider => serviceProvider.GetService<ITabularRepository<IOccurrenceRecord<object>, IOccurrenceEntity, IOccurrence<object>>>()
                )
                .AddTransient<IAsyncWritableRepository<IOccurrenceRecord<object>>>(
                    serviceProvider => serviceProvider.GetService<ITabularRepository<IOccurrenceRecord<object>, IOccurrenceEntity, IOccurrence<object>>>()
                );
        }

        /// <summary>
        /// Builds the upload queue's LiteDB repository from the given key, the upload-queue mapping
        /// profile, a logger and the registered IFileDeleter.
        /// </summary>
        private static IServiceCollection AddLiteDbUploadQueueRepository( this IServiceCollection services, AlviVel.Common.Storage.LiteDB.LiteDbConnectionKey key )
        {
            return
                services
                .AddUploadQueueRepository(
                    serviceProvider => new LiteDbRepository( key, LiteDbBsonMappingProfile.UploadQueue(), serviceProvider.GetService<ILogger>(), serviceProvider.GetService<AlviVel.Common.Storage.IFileDeleter>() )
                );
        }

        /// <summary>
        /// Registers the factory as a singleton, so the upload queue repository is created once, on
        /// first resolution, and reused after that.
        /// </summary>
        private static IServiceCollection AddUploadQueueRepository( this IServiceCollection services, Func<IServiceProvider, ITeardownableDocumentRepository> factory )
        {
            return services
                .AddSingleton<ITeardownableDocumentRepository>( factory );
        }

        /// <summary>
        /// Registers T as transient, then makes IRepositoryFacade&lt;TIdentifiable&gt; resolve T
        /// and cast it. The generic constraint ensures T implements that interface, so the cast
        /// cannot fail. Each interface resolution yields a new T, and construction errors only
        /// surface when a facade is first resolved.
        /// </summary>
        private static IServiceCollection AddRepositoryFacade<T, TIdentifiable>( this IServiceCollection services ) where T : AlviVel.Common.Facade.IRepositoryFacade<TIdentifiable> where TIdentifiable : class, AlviVel.Common.Interfaces.Storage.IIdentifiable
        {
            return services
                .AddTransient( typeof( T ) )
                .AddTransient<AlviVel.Common.Facade.IRepositoryFacade<TIdentifiable>>(serviceProvider => (IRepositoryFacade<TIdentifiable>)serviceProvider.GetService( typeof( T ) ));
        }
    }
}
