/*
 * Fills the shared dependency-injection container with the services every platform build of the
 * app uses, at the moment a platform application subclass is constructed. The constructor runs a
 * fixed series of SetUp steps. It first checks that the container exists, then registers time,
 * logging, serialisation, state, messaging, dialogs, API, awards, database, connectivity and
 * mapping services, and finally resolves version tracking and registers the legacy uploader. Most
 * steps bind an interface to an implementation as a singleton, while a few register factory
 * functions that resolve other services only when they are requested.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ninject;
using AlviVel.Common;
using AlviVel.Common.Algorithms;
using AlviVel.Common.Awards;
using AlviVel.Common.Awards.Strategies;
using AlviVel.Common.Client.Interfaces;
using AlviVel.Common.Domain.Badges;
using AlviVel.Common.Domain.Life.Tariffs;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.State;
using AlviVel.Common.Time;
using AlviVel.Mobile.Helpers;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Services;
using AlviVel.Mobile.Services.API;
using AlviVel.Mobile.Services.Awards;
using AlviVel.Mobile.Services.Connectivity;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.Database.ActivityDay;
using AlviVel.Mobile.Services.Database.ActivityMonth;
using AlviVel.Mobile.Services.LegacyIotHub;
using AlviVel.Mobile.Services.Logger;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using AlviVel.Mobile.Services.Steps;
using AlviVel.Mobile.Services.UI;
using AlviVel.Mobile.Services.Version;
using AlviVel.SDK.Awards;
using AlviVel.SDK.Awards.Strategies;
using AlviVel.Sdk.Parts;
using Xamarin.Forms;

namespace AlviVel.Mobile
{
    /// <summary>
    /// Base for the platform application classes. Its constructor registers every shared service,
    /// and a base constructor runs before the derived constructor body, so AlviVelIoC must be
    /// initialised before a derived app is even constructed.
    /// </summary>
    public abstract class AlviVelBaseApplication : Application
    {
        /// <summary>
        /// Cleared by SetUpMessenger after its first run, so a later call on the same instance
        /// registers nothing.
        /// </summary>
        private bool _requiresMessenger = true;
        /// <summary>
        /// Cleared by SetUpLogger; it guards only the two logger registrations, not the log
        /// adapters.
        /// </summary>
        private bool _requiresLogger = true;
        private bool _requiresAlerts = true;

        protected AlviVelBaseApplication()
        {
            // The container check runs first so that a missing container fails with
            // IoCContainerRequired before any registration is attempted.
            SetUpIoC();
            SetUpTime();
            SetUpLogger();
            SetUpSerialisation();
            SetUpApplicationState();
            SetUpMessenger();
            SetUpAlertDialogs();
            SetUpValvoLioervice();
            SetUpAwards();
            SetUpDatabaseService();
            SetUpMobileConnectService();
            SetUpCommonMapper();
            // Unlike the other steps, this one resolves a service and calls Init, so it depends on
            // the container being able to resolve IVersionTracking at this point.
            SetUpVersionTracking();
            SetUpLegacyUploader();
        }

        protected void SetUpIoC()
        {
            // The base class never creates the container, it only checks for it, so platform
            // startup has to initialise it before the app is constructed.
            if (!AlviVelIoC.HasInitialised())
            {
                throw new AlviVelException("AlviVelIoC must be set up in each platform, e.g. in AppDelegate or MainActivity",
                    AlviVelException.ExternalCode.IoCContainerRequired);
            }
        }

        protected void SetUpTime()
        {
            AlviVelIoC.Register<ITimeNow, PlatformTime>();
        }

        protected void SetUpMessenger()
        {
            if (_requiresMessenger)
            {
                AlviVelIoC.RegisterAsSingleton<IMessenger, FormsMessenger>();
            }
                
            _requiresMessenger = false;
        }

        protected void SetUpLogger()
        {
            // These adapter registrations run on every call, outside the flag, for both the
            // current and legacy logging interfaces.
            AlviVelIoC.RegisterAsSingleton<ILogAdapter, RaygunLogAdapter>();
            AlviVelIoC.RegisterAsSingleton<AlviVel.Common.Legacy.Logging.ILogAdapter, RaygunLegacyLogAdapter>();

            if (_requiresLogger)
            {
                AlviVelIoC.RegisterAsSingleton<ILogger, Logger>();
                AlviVelIoC.RegisterAsSingleton<AlviVel.Common.Legacy.Logging.ILogger, AlviVel.Common.Legacy.Logging.Logger>();
            }

            _requiresLogger = false;
        }

        protected void SetUpAlertDialogs()
        {
            if (_requiresAlerts)
            {
                AlviVelIoC.RegisterAsSingleton<IAlertDialogs, AlertDialogs>();
            }
                
            _requiresAlerts = false;

            // Registered as its own concrete type and outside the alerts flag, so every call
            // repeats this registration.
            AlviVelIoC.RegisterAsSingleton<NotificationDialogService, NotificationDialogService>(); // initialise notificationdialogs
        }

        protected void SetUpApplicationState()
        {
            AlviVelIoC.RegisterAsSingleton<IApplicationState, ApplicationState>();
            AlviVelIoC.RegisterAsSingleton<IApplicationUserContext, MobileApplicationUserContext>();
        }

        protected void SetUpLegacyUploader()
        {
            AlviVelIoC.RegisterAsSingleton<ILegacyIoTHubUploader, LegacyIoTHubUploader>();
        }

        protected void SetUpValvoLioervice()
        {
            AlviVelIoC.RegisterAsSingleton<IAlviVelApiService, AlviVelApiService>();
        }

        protected void SetUpAwards()
        {
            AlviVelIoC.RegisterAsSingleton<IBadgesHandler, BadgesHandler>();
            AlviVelIoC.RegisterAsSingleton<IStepsService, StepsService>();

            AlviVelIoC.RegisterAsSingleton<IBadgeAwarder, BadgeAwarder>();
            AlviVelIoC.RegisterAsSingleton<IBadgeInProgressSubmitter, BadgeInProgressSubmitter>();
            
            AlviVelIoC.RegisterAsSingleton<IActivityDayDataAccessor, ActivityDataAccessor>();
            AlviVelIoC.RegisterAsSingleton<IStepBlocksAccessor, StepBlocksAccessor>();
            
            AlviVelIoC.RegisterAsSingleton<IStrategySelector<BadgeSequence, Progress>, StrategySelector>();
            
            // Registers a delegate factory: each request for Func<ITrigger, Task> resolves
            // AwardsHandler and hands out its HandleTrigger method, so callers can raise triggers
            // without holding the handler.
            AlviVelIoC.RegisterAsFunction<Func<ITrigger, Task>>(context => AlviVelIoC.Resolve<AwardsHandler>().HandleTrigger);

            AlviVelIoC.RegisterAsSingleton<IGoalStreakAlgorithm, GoalStreakAlgorithm>();

            AlviVelIoC.RegisterAsSingleton<IPointsHandler, PointsHandler>();
            AlviVelIoC.RegisterAsSingleton<IPointsAwarder, PointsAwarder>();
            // Both strategy selectors implement the same generic interface, so only the type
            // arguments (BadgeSequence to Progress above, TariffGroup to PointResult here) tell
            // them apart.
            AlviVelIoC.RegisterAsSingleton<IStrategySelector<TariffGroup, IEnumerable<PointResult>>, PointStrategySelector>();

            // Registers the value returned by GetAllBadgeSequences as a ready-made instance rather
            // than as a type to construct.
            AlviVelIoC.RegisterAsSingleton<BadgeSequence>(BadgesSdkPart.GetAllBadgeSequences());
        }

        protected void SetUpSerialisation()
        {
            // One instance is registered under both ISerialisation and ISerialise, so both
            // interfaces resolve to the same object.
            var serialisation = new CustomNewtonsoftSerialisation();
            AlviVelIoC.RegisterAsSingleton<ISerialisation>(serialisation);
            AlviVelIoC.RegisterAsSingleton<ISerialise>(serialisation);
        }

        protected void SetUpDatabaseService()
        {
            AlviVelIoC.RegisterAsSingleton<IAlviVelDatabase, AlviVelDatabase>();

            // The ActivityDayRepository is read from the resolved IAlviVelDatabase on each
            // request, so it relies on the database registration just above.
            AlviVelIoC.RegisterAsFunction(context => 
                AlviVelIoC.Resolve<IAlviVelDatabase>().ActivityDayRepository);
            
            AlviVelIoC.RegisterAsSingleton<IDomainRepository, DomainRepository>();
        }

        protected void SetUpMobileConnectService()
        {
            AlviVelIoC.RegisterAsSingleton<IConnect, MobileConnect>();
        }
        
        private void SetUpCommonMapper()
        {
            // The mapper is built by a factory that combines the common mapping setup with the
            // app's model mapping profiles.
            AlviVelIoC.RegisterAsSingleton<IMap>(context => Common.Mapping.CommonMapper.WithAdditionalProfiles(Mapping.ModelMappingProfile.AppModelMappingProfiles));
        }

        private void SetUpVersionTracking()
        {
            AlviVelIoC.Resolve<IVersionTracking>().Init();
        }
    }
}
