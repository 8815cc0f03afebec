/*
 * Holds ten service instances in a fixed set of typed fields, so they can be registered and
 * resolved without a container. RegisterAsSingleton stores an instance in the field matching its
 * type argument, and Resolve reads that field back through the same chain of type checks. The
 * other registration overloads always throw NotSupportedException. Both lookups compare the type
 * argument for an exact match. Registration fails loudly on an unknown type, but Resolve quietly
 * returns null.
 */
using System;
using System.Collections.Generic;
using Ninject.Activation;
using AlviVel.Common.Logging;
using AlviVel.Mobile.Helpers;
using AlviVel.Mobile.Services.API;
using AlviVel.Mobile.Services.Bluetooth;
using AlviVel.Mobile.Services.Connectivity;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.Localize;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using AlviVel.Common.Time;

namespace AlviVel.Mobile.IoC
{
    [Obsolete("This was previously used for tests but should not be used any more.")]
    public class MonkeySimpleIoCAdapter : IAlviVelIoCAdapter
    {
        #region Fields

        /// <summary>
        /// Each field stays null until its interface is registered, and registering the same
        /// interface again replaces the earlier instance.
        /// </summary>
        private IConnectivity _connectivity;
        private IAlviVelDatabase _db;
        private IAlviVelApiService _service;
        private ILogger _logger;
        private ICTBluetoothProvider _bluetooth;
        private IApplicationState _appState;
        private IMessenger _messenger;
        private ILocalisationProvider _localisationProvider;
        private IActivityDataHelper _activityDataHelper;
        private ITimeNow _dateTimeService;

        #endregion

        #region Methods

        /// <summary>
        /// Type-to-type registration is not supported, so every service has to be passed in as a
        /// ready-made instance through RegisterAsSingleton&lt;TInterface&gt;(TInterface).
        /// </summary>
        public void Register<TInterface, TImplementation>() where TInterface : class where TImplementation : class, TInterface
        {
            throw new NotSupportedException();
        }

        public void RegisterAsSingleton<TInterface, TImplementation>() where TInterface : class where TImplementation : class, TInterface
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The check is on the type argument, not on the instance's runtime type.
        /// RegisterAsSingleton&lt;IConnectivity&gt;(x) fills _connectivity, but a call whose type
        /// argument is a concrete class implementing IConnectivity falls through to the throw.
        /// </summary>
        public void RegisterAsSingleton<TInterface>(TInterface instance) where TInterface : class
        {
            if (typeof(TInterface) == typeof(IConnectivity))
            {
                // The type check above makes the cast succeed.
                _connectivity = (IConnectivity)instance;
            }
            else if (typeof(TInterface) == typeof(IAlviVelDatabase))
            {
                _db = (IAlviVelDatabase)instance;
            }
            else if (typeof(TInterface) == typeof(IAlviVelApiService))
            {
                _service = (IAlviVelApiService)instance;
            }
            else if (typeof(TInterface) == typeof(ILogger))
            {
                _logger = (ILogger)instance;
            }
            else if (typeof(TInterface) == typeof(ICTBluetoothProvider))
            {
                _bluetooth = (ICTBluetoothProvider)instance;
            }
            else if (typeof(TInterface) == typeof(IApplicationState))
            {
                _appState = (IApplicationState)instance;
            }
            else if (typeof(TInterface) == typeof(IMessenger))
            {
                _messenger = (IMessenger)instance;
            }
            else if (typeof(TInterface) == typeof(ILocalisationProvider))
            {
                _localisationProvider = (ILocalisationProvider)instance;
            }
            else if (typeof(TInterface) == typeof(IActivityDataHelper))
            {
                _activityDataHelper = (IActivityDataHelper)instance;
            }
            else if (typeof(TInterface) == typeof(ITimeNow))
            {
                _dateTimeService = (ITimeNow)instance;
            }
            else
            {
                // An unlisted type fails here at registration, whereas Resolve returns null for
                // the same type.
                throw new NotSupportedException("MonkeySimpleIoC doesn't know about type " + typeof(TInterface).FullName);
            }
        }

        /// <summary>
        /// Collection registrations are rejected like the other overloads, so only one instance per
        /// interface can be held.
        /// </summary>
        public void RegisterAsSingleton<TInterface>(IEnumerable<TInterface> instances) where TInterface : class
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Factory registrations are rejected, so nothing here can build an instance on demand from
        /// an IContext.
        /// </summary>
        public void RegisterAsFunction<TInterface>(Func<IContext, TInterface> instance) where TInterface : class
        {
            throw new NotSupportedException();
        }

        public void RegisterAsSingleton<TInterface>(Func<IContext, TInterface> instance) where TInterface : class
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Uses the same exact type-argument checks as registration and returns the stored field,
        /// so every call gives back the same instance. A type that is listed but never registered
        /// also returns null, because its field is still unset.
        /// </summary>
        public TInterface Resolve<TInterface>() where TInterface : class
        {
            if (typeof(TInterface) == typeof(IConnectivity))
            {
                return (TInterface)_connectivity;
            }
            if (typeof(TInterface) == typeof(IAlviVelDatabase))
            {
                return (TInterface)_db;
            }
            if (typeof(TInterface) == typeof(IAlviVelApiService))
            {
                return (TInterface)_service;
            }
            if (typeof(TInterface) == typeof(ILogger))
            {
                return (TInterface)_logger;
            }
            if (typeof(TInterface) == typeof(ICTBluetoothProvider))
            {
                return (TInterface)_bluetooth;
            }
            if (typeof(TInterface) == typeof(IApplicationState))
            {
                return (TInterface)_appState;
            }
            if (typeof(TInterface) == typeof(IMessenger))
            {
                return (TInterface)_messenger;
            }
            if (typeof(TInterface) == typeof(ILocalisationProvider))
            {
                return (TInterface)_localisationProvider;
            }
            if (typeof(TInterface) == typeof(IActivityDataHelper))
            {
                return (TInterface)_activityDataHelper;
            }
            if (typeof(TInterface) == typeof(ITimeNow))
            {
                return (TInterface)_dateTimeService;
            }

            // Any other type argument gives null rather than an exception, so callers must check
            // the result.
            return null;
        }

        #endregion
    }
}
