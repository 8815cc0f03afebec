/*
 * Builds a PushNotificationHandler together with a dependency container of its own. Make registers
 * time, serialisation, mapping, state, logging, storage, SDK and fetch-nudge services, then lets
 * the caller add platform services. It then builds the provider, waits for the database to
 * initialise, and resolves the handler's dependencies from that provider. Every service comes from
 * one root provider, so singletons are shared between the handler and its sub-handlers.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using Microsoft.Extensions.DependencyInjection;
using AlviVel.Common.Mapping;
using AlviVel.Common.Async;
using AlviVel.Common.DataSync.Storage;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Interfaces.Storage.Async;
using AlviVel.Common.Logging;
using AlviVel.Common.Mapping.Profiles;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.State;
using AlviVel.Common.Storage;
using AlviVel.Common.Storage.Table;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Time;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.DataAccess.Database.Dog;
using AlviVel.Mobile.DataAccess.EncapsulatedDatabase.Domain;
using AlviVel.Mobile.Logging;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Services.Mapping;
using AlviVel.Mobile.UI.Services.Notification.InApp;
using AlviVel.Mobile.UI.Services.Notification.Handlers.FetchNudges;
using AlviVel.Mobile.UI.Services.Notification.Handlers.FetchNudges.ModalPushing;
using AlviVel.Mobile.UI.Services.Notification.Handlers.LostContact;
using AlviVel.Mobile.UI.Services.Notification.Handlers.LowBattery;
using AlviVel.Mobile.UI.Services.Notification.Handlers.TierChange;
using AlviVel.Mobile.UI.Services.RemoteMessage.StartUp;
using Dog = AlviVel.Common.Domain.Dog;
using AlviVel.Mobile.Services.Logger;

namespace AlviVel.Mobile.UI.Services.Notification.Handlers
{
    public static class PushNotificationHandlerFactory
    {
        public static PushNotificationHandler Make(Action<ServiceCollection> platformDependencies)
        {
            var serviceCollection = new ServiceCollection();
            // Resolved only from the root provider here, so this scoped time source acts as a
            // single instance for the provider's lifetime.
            serviceCollection.AddScoped<ITimeNow, PlatformTime>();
            serviceCollection.AddSingleton<ISerialisation, CustomNewtonsoftSerialisation>();
            serviceCollection.AddSingleton(p => TypeCacheProfiles.Sdk);
            serviceCollection.AddSingleton<ICurrentNudgeService, CurrentNudgeService>();
            
            // Returns whatever the container resolves for TypeCache; GetService yields null if
            // nothing is registered under exactly that type.
            serviceCollection.AddSingleton<IConvert<TypeQualifier, Type>>(p => p.GetService<TypeCache>());
            serviceCollection.AddSingleton(s =>
                (IMap)CommonMapper.WithAdditionalProfiles(
                    ModelMappingProfile.AppModelMappingProfiles));
            serviceCollection.AddSingleton<BackgroundTasks>();
            SetUpLog(serviceCollection);
            SetUpState(serviceCollection);
            SetUpStorage(serviceCollection);
            SetUpSdk(serviceCollection);
            SetUpFetchNudge(serviceCollection);
            // Runs after the shared registrations, so a platform registration of the same service
            // type replaces the earlier one, because GetService returns the last registration. The
            // tier-change, low-battery and lost-contact handlers have no registration in this
            // class, so they must be added here or the handler receives null for them.
            platformDependencies(serviceCollection);
            var provider = serviceCollection.BuildServiceProvider();
            var logger = provider.GetService<ILogger>();

            // Blocks Make until database initialisation ends; a failure is logged and swallowed,
            // so the handler is still returned when initialisation fails.
            Task.Run(async () =>
            {
                try
                {
                    await provider.GetService<IAlviVelDatabase>().Init();
                }
                catch (Exception e)
                {
                    logger.Log(LogEntry.Error(nameof(PushNotificationHandlerFactory), LogData.Create(e)));
                }
            }).Wait();
            
            return new PushNotificationHandler(logger,
                provider.GetService<ISerialisation>(),
                provider.GetService<BackgroundTasks>(),
                provider.GetService<IFetchNudgeHandler>(),
                provider.GetService<ITierChangeHandler>(),
                provider.GetService<ILowBatteryNotificationHandler>(),
                provider.GetService<ILostContactNotificationHandler>());
        }

        /// <summary>
        /// The table-name selector registered here is also consumed by the occurrence repository
        /// built in SetUpStorage.
        /// </summary>
        private static void SetUpSdk(IServiceCollection serviceCollection)
        {
            serviceCollection.AddSingleton<IConditionalSelector<TypeQualifier, NonEmptyString>, OccurrenceTableNameSelector>();
            serviceCollection.AddTransient<ITableQueryGenerator, Common.Storage.LiteDB.LiteDbQueryEngine>();
            serviceCollection.AddTransient<Sdk.Parts.IOccurrenceSdkPart, Sdk.Parts.OccurrenceSdkPart>();
        }

        private static void SetUpState(IServiceCollection serviceCollection)
        {
            serviceCollection.AddSingleton<IApplicationUserContext, MobileApplicationUserContext>();
            serviceCollection.AddSingleton<IApplicationState, ApplicationState>();
        }

        private static void SetUpFetchNudge(IServiceCollection serviceCollection)
        {
            serviceCollection.AddSingleton<IFetchNudgeHandler, ModalPushingFetchNudgeHandler>();
        }
        
        /// <summary>
        /// ILogger is resolved by Make before database initialisation, so an initialisation failure
        /// can still be logged.
        /// </summary>
        private static void SetUpLog(IServiceCollection serviceCollection)
        {
            serviceCollection.AddSingleton<ILogAdapter, RaygunLogAdapter>();
            serviceCollection.AddSingleton<ILogger, Logger>();
        }

        private static void SetUpStorage(IServiceCollection serviceCollection)
        {
            serviceCollection.AddSingleton<IAlviVelDatabase, AlviVelDatabase>();
            // The dog repository is taken from the database singleton rather than registered
            // separately, so it shares that database instance.
            serviceCollection.AddSingleton<IDogRepository>(p => p.GetService<IAlviVelDatabase>().DogRepository);
            serviceCollection.AddTransient<IAsyncEncapsulatedRepository<Common.Basic.DogBasic, Models.Dog>, DogEncapsulatedRepositoryAdapter>();
            // The facade is built with an empty set of occurrence mutators and uses the shared
            // IMap.
            serviceCollection.AddTransient<Common.Facade.IRepositoryFacade<Dog>>(p =>
                new Common.Facade.DogRepositoryFacade<Models.Dog>(p.GetService<IAsyncEncapsulatedRepository<Common.Basic.DogBasic, Models.Dog>>(), Enumerable.Empty<Common.Mutator.IOccurrencesMutator<Common.Basic.DogBasic>>(), p.GetService<IMap>()));
            // Each resolution creates a new occurrence repository over the store named by
            // AlviVelApplication.OccurrenceStoreKey, reusing the singleton serialisation, logger,
            // TypeCache, mapper and table-name selector.
            serviceCollection.AddTransient<ITabularRepository<Common.DataSync.Records.IOccurrenceRecord<object>, Common.DataSync.Storage.IOccurrenceEntity, Common.Support.IOccurrence<object>>>(p =>
                new Common.DataSync.Storage.LiteDbOccurrenceRepository(
                    AlviVelApplication.OccurrenceStoreKey,
                    p.GetService<ISerialisation>(),
                    p.GetService<ILogger>(),
                    p.GetService<TypeCache>(),
                    LiteDbBsonMappingProfile.ForOccurrenceStorage(p.GetService<TypeCache>()),
                    p.GetService<IMap>(),
                    p.GetService<IConditionalSelector<TypeQualifier, NonEmptyString>>()));
        }
    }
}
