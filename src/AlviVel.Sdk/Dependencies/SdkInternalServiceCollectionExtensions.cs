/*
 * Registers the SDK's internal services in a Microsoft dependency-injection container.
 * AddInternalDependencies is the single public entry point. It chains the private helpers so that
 * encapsulated repositories are added first, then selectors, caches, parts and deprecated parts,
 * and finally the context handler, membership client and result handler. Most services are
 * transient, while caches, selectors and the context handler are singletons that are shared for
 * the container's lifetime. Factory lambdas call GetService only when a service is resolved, so a
 * missing dependency shows up as null at that point and not when it is registered.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using AlviVel.Common.Client.API;
using AlviVel.Common.Client.Auth;
using AlviVel.Common.Client.Rest;
using AlviVel.Common.DataSync;
using AlviVel.Common.DataSync.Records;
using AlviVel.Common.DataSync.Storage;
using AlviVel.Common.Domain;
using AlviVel.Common.Facade;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Interfaces.Storage.Async;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Logging;
using AlviVel.Common.Monad;
using AlviVel.Common.Mutator;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Storage;
using AlviVel.Common.Storage.Table;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Common.UpdateTracking;
using AlviVel.Mobile.Client.Entities;
using AlviVel.Mobile.Client.SqLite;
using AlviVel.Sdk.Caching;
using AlviVel.Sdk.ClientApi.Membership;
using AlviVel.Sdk.Configuration;
using AlviVel.Sdk.Context;
using AlviVel.Sdk.Parts;
using AlviVel.Sdk.Parts.Deprecated;
using AlviVel.Sdk.Parts.Legacy;
using AlviVel.Sdk.Repository;

namespace AlviVel.Sdk.Dependencies
{
    /// <summary>
    /// Provides methods to add SDK dependencies to a service collection
    /// </summary>
    public static class SdkInternalServiceCollectionExtensions
    {
        public static IServiceCollection AddInternalDependencies(this IServiceCollection services)
        {
            // The nested calls run from the inside out, so AddEncapsulatedRepositories registers
            // first and AddDeprecatedParts last. Because the membership client is transient, each
            // resolution builds a fresh RestSharpHttpClient with a 30-second timeout and DataApi
            // as its base URL. If ValvoLiodkBaseUrls is not registered, GetService returns null
            // and reading DataApi throws when the client is resolved.
            return AddDeprecatedParts(
                AddParts(
                    AddCaches(
                        AddSelectors(
                            AddEncapsulatedRepositories(services)
                        )
                    )
                )
            )
                .AddSingleton<IApplicationContextHandler, ApplicationContextHandler>()
                .AddTransient<IMembershipClientApi>((serviceProvider) => new MembershipClientClientApi(
                        new RestSharpHttpClient(
                        serviceProvider.GetService<ValvoLiodkBaseUrls>().DataApi,
                        serviceProvider.GetService<ILogger>(),
                        new ServiceApiResponseHandler(serviceProvider.GetService<ILogger>()),
                        new HttpClientSettings()
                        {
                            Timeout = TimePeriod.FromSeconds(30)
                        }),
                        serviceProvider.GetService<IStored<ITokenAuthCredentials>>(),
                        serviceProvider.GetService<ISerialisation>(),
                        serviceProvider.GetService<ILogger>()
                    )
                )
                .AddTransient<IResultHandler, AuthenticatedFunctionHandler>();
        }

        /// <summary>
        /// Categorised into own method just for cleanliness when using legacy SDK code
        /// </summary>
        private static IServiceCollection AddDeprecatedParts(this IServiceCollection services)
        {
            // The Dog part receives the legacy Dog part that is registered just below. Lambdas run
            // only at resolve time, so the order within this chain does not matter. The
            // IEnumerable request returns every registered IOccurrencesMutator for DogBasic, or an
            // empty sequence if there are none. The two User parts have no factory, so the
            // container picks their constructors and fills the parameters itself.
            return services.AddTransient<IValvoLiodkPart<Common.Domain.Dog>, DogsSdkPart>(
                    (serviceProvider) => new DogsSdkPart(
                        serviceProvider.GetService<ILegacySdkPart<Common.Legacy.DTO.Dog>>(),
                        serviceProvider.GetService<TrackingUpdater>(),
                        serviceProvider.GetService<IClientSyncProcessor>(),
                        serviceProvider.GetService<IMap>(),
                        serviceProvider.GetService<ISerialisation>(),
                        serviceProvider.GetService<Common.Time.ITimeNow>(),
                        serviceProvider.GetService<ILogger>(),
                        serviceProvider.GetService<ITabularRepository<IOccurrenceRecord<object>, IOccurrenceEntity, IOccurrence<object>>>(),
                        serviceProvider.GetService<IAsyncReadableRepository<Common.Basic.DogBasic>>(),
                        serviceProvider.GetService<System.Collections.Generic.IEnumerable<IOccurrencesMutator<Common.Basic.DogBasic>>>(),
                        serviceProvider.GetService<IApplicationContextHandler>(),
                        serviceProvider.GetService<IStored<ITokenAuthCredentials>>()
                    )
                )
                .AddTransient<ILegacySdkPart<Common.Legacy.DTO.Dog>, LegacyDogsSdkPart>(
                    (serviceProvider) => new LegacyDogsSdkPart(
                        serviceProvider.GetService<IResultHandler>(),
                        serviceProvider.GetService<IResultAlviVelApi>(),
                        serviceProvider.GetService<IStored<ITokenAuthCredentials>>(),
                        serviceProvider.GetService<IApplicationContextHandler>()
                    )
                )
                .AddTransient<IValvoLiodkPart<Common.Domain.User>, UsersSdkPart>()
                .AddTransient<ILegacySdkPart<Common.Legacy.DTO.User>, LegacyUsersSdkPart>();
        }

        private static IServiceCollection AddEncapsulatedRepositories(this IServiceCollection services)
        {
            // Adds SQLite-backed repositories for the two membership record types, pairing each
            // syncable type with its stored entity. Each pair also gets the set of repository
            // interfaces added by AddEncapsulatedRepository.
            return services
                .AddSqLiteEncapsulatedRepository<Common.Basic.WebMembershipBasic, WebMembershipSqLiteEntity>()
                .AddSqLiteEncapsulatedRepository<Common.Basic.SubscriptionPlanMembershipBasic, SubscriptionPlanMembershipSqLiteEntity>();
        }

        private static IServiceCollection AddParts(this IServiceCollection services)
        {
            // DataSyncPart is registered under its concrete type only, so callers must request
            // DataSyncPart itself and not an interface.
            return services.AddTransient<DataSyncPart>()
                .AddTransient<IDomainSdkPart, DomainSdkPart>()
                .AddTransient<IOccurrenceSdkPart, OccurrenceSdkPart>()
                .AddTransient<IVersionSdkPart, VersionSdkPart>()
                .AddTransient<IMembershipSdkPart, MembershipSdkPart>();
        }

        private static IServiceCollection AddCaches(this IServiceCollection services)
        {
            // As singletons, the cache factory and dog membership cache keep their state across
            // every consumer until the container is disposed.
            return services
                .AddSingleton<ITimedCacheFactory, TimedCacheFactory>()
                .AddSingleton<IDogMembershipCache, DogMembershipCache>();
        }

        private static IServiceCollection AddSelectors(this IServiceCollection services)
        {
            // Each selector is registered once as a concrete singleton built from the provider.
            // Its interface then forwards to that registration, so resolving the interface or the
            // concrete type yields the same instance. A separate AddSingleton of interface to type
            // would instead create a second, independent instance.
            return services.AddSingleton((serviceProvider) => new SdkRepositorySelector(serviceProvider))
                .AddSingleton<IRepositorySelector>((serviceProvider) => serviceProvider.GetService<SdkRepositorySelector>())
                .AddSingleton((serviceProvider) => new SdkRepositoryFacadeSelector(serviceProvider))
                .AddSingleton<IFacadeSelection>((serviceProvider) => serviceProvider.GetService<SdkRepositoryFacadeSelector>());
        }

        /// <summary>
        /// Shortcut for the common case: it builds a SqLiteSyncableObjectRepository from the shared
        /// SQLite context, mapper, logger and clock, then hands it to AddEncapsulatedRepository.
        /// </summary>
        private static IServiceCollection AddSqLiteEncapsulatedRepository<TSyncable, TStored>(this IServiceCollection services)
            where TSyncable : class, ISyncable
            where TStored : class, IStorableEntity, new()
        {
            return services.AddEncapsulatedRepository<TSyncable, TStored>(
                (serviceProvider) => new SqLiteSyncableObjectRepository<TSyncable, TStored>(
                    serviceProvider.GetService<ISqLiteDbContext>(),
                    serviceProvider.GetService<IMap>(),
                    serviceProvider.GetService<ILogger>(),
                    serviceProvider.GetService<ITimeNow>()
                )
            );
        }

        /// <summary>
        /// Adds an encapsulated repository, registering.. a somewhat repetitive set of accessors and casts
        /// in order to increase code readability and ease of use
        /// </summary>
        public static IServiceCollection AddEncapsulatedRepository<TSyncable, TStored>(
            this IServiceCollection services,
            Func<IServiceProvider, IAsyncEncapsulatedRepository<TSyncable, TStored>> repository
        )
            where TSyncable : class, ISyncable
            where TStored : class, IStorableEntity, new()
        {
            // Only the encapsulated repository has a real factory. The async, writable and
            // Guid-keyed readable interfaces resolve it and return it unchanged, which compiles
            // because it implements those interfaces. Each interface request therefore creates a
            // new repository, since the base registration is transient. IAsyncReadableRepository
            // is different: it wraps the repository in ReadableAsyncRepositoryAdapter together
            // with IMap, so readers get the adapter and not the repository itself.
            return services
                        .AddTransient<IAsyncEncapsulatedRepository<TSyncable, TStored>>(repository)
                        .AddTransient<IAsyncRepository<TSyncable>>((serviceProvider) => serviceProvider.GetService<IAsyncEncapsulatedRepository<TSyncable, TStored>>())
                        .AddTransient<IAsyncWritableRepository<TSyncable>>((serviceProvider) => serviceProvider.GetService<IAsyncEncapsulatedRepository<TSyncable, TStored>>())
                        .AddTransient<IAsyncSpecifiedIdReadableRepository<Guid, TSyncable>>((serviceProvider) => serviceProvider.GetService<IAsyncEncapsulatedRepository<TSyncable, TStored>>())
                        .AddTransient<IAsyncReadableRepository<TSyncable>>((serviceProvider) => new ReadableAsyncRepositoryAdapter<TSyncable, TStored>(
                            serviceProvider.GetService<IAsyncEncapsulatedRepository<TSyncable, TStored>>(),
                            serviceProvider.GetService<IMap>()
                        ));
        }
    }
}
