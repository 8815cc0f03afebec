/*
 * Static entry point to an IoC container: SetUp stores one adapter, and every register and resolve
 * call is forwarded to it. SetUp must run before any other member except HasInitialised, because
 * the adapter getter throws until then. A later SetUp replaces the adapter used by all following
 * calls, and registration and lifetime rules come entirely from that adapter.
 */
using System;
using System.Collections.Generic;
using Ninject;
using Ninject.Activation;

namespace AlviVel.Mobile.IoC
{
    // ReSharper disable once UnusedMember.Global
    // ReSharper disable once InconsistentNaming
    public static class AlviVelIoC
    {
        /// <summary>
        /// Shared process-wide and not synchronised, so SetUp should finish before other threads
        /// register or resolve.
        /// </summary>
        private static IAlviVelIoCAdapter _adapter;

        /// <summary>
        /// All registrations and resolves go through this getter. A call made before SetUp throws a
        /// AlviVelException with the IoCContainerRequired code rather than a null reference error.
        /// </summary>
        private static IAlviVelIoCAdapter Adapter
        {
            get
            {
                if (_adapter == null)
                {
                    throw new AlviVelException("Please Call AlviVelIoC.SetUp() first, before using AlviVelIoC.",
                        AlviVelException.ExternalCode.IoCContainerRequired);
                }

                return _adapter;
            }
        }

        /// <summary>
        /// There is no null check; passing null returns the class to its uninitialised state, and
        /// later calls throw again.
        /// </summary>
        public static void SetUp(IAlviVelIoCAdapter adapter)
        {
            _adapter = adapter;
        }

        /// <summary>
        /// Lets callers test for setup without triggering the exception from the getter.
        /// </summary>
        public static bool HasInitialised()
        {
            return _adapter != null;
        }


        public static void Register<TInterface, TImplementation>()
            where TInterface : class
            where TImplementation : class, TInterface
        {
            Adapter.Register<TInterface, TImplementation>();
        }

        public static void RegisterAsSingleton<TInterface, TImplementation>()
            where TInterface : class
            where TImplementation : class, TInterface
        {
            Adapter.RegisterAsSingleton<TInterface, TImplementation>();
        }

        public static void RegisterAsSingleton<TInterface>(TInterface instance) where TInterface : class
        {
            Adapter.RegisterAsSingleton<TInterface>(instance);
        }

        /// <summary>
        /// Registers several instances under one interface in a single call.
        /// </summary>
        public static void RegisterAsSingleton<TInterface>(IEnumerable<TInterface> instances) where TInterface : class
        {
            Adapter.RegisterAsSingleton<TInterface>(instances);
        }

        /// <summary>
        /// The creator is passed to the adapter without a singleton lifetime, unlike the overload
        /// below.
        /// </summary>
        public static void RegisterAsFunction<TInterface>(Func<IContext, TInterface> creator)
            where TInterface : class
        {
            Adapter.RegisterAsFunction<TInterface>(creator);
        }

        /// <summary>
        /// Same as RegisterAsFunction, but the adapter is asked to keep a single created instance.
        /// </summary>
        public static void RegisterAsSingleton<TInterface>(Func<IContext, TInterface> creator)
            where TInterface : class
        {
            Adapter.RegisterAsSingleton<TInterface>(creator);
        }

        public static TInterface Resolve<TInterface>() where TInterface : class
        {
            // Forwarded as is, so failures to resolve come from the adapter's container.
            return Adapter.Resolve<TInterface>();
        }
    }
}
