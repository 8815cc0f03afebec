/*
 * Static facade that forwards every registration and resolution call to one IAlviVelIoCAdapter
 * kept in a static field. SetUp must run before any other member except HasInitialised. Until then
 * the Adapter property throws an AlviVelException flagged as a developer mistake. SetUp simply
 * overwrites the field, so a second call switches all later calls to the new adapter.
 * RegisterServiceCollection walks a Microsoft.Extensions.DependencyInjection collection and hands
 * each descriptor to the adapter in order.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;
using Ninject.Activation;
using AlviVel.Mobile.Utilities.Exceptions;

namespace AlviVel.Mobile.IoC
{
    public static class AlviVelIoC
    {
        private static IAlviVelIoCAdapter _adapter;

        /// <summary>
        /// Guarded accessor used by every forwarding method, so a missing SetUp fails with a clear
        /// exception instead of a null reference.
        /// </summary>
        private static IAlviVelIoCAdapter Adapter
        {
            get
            {
                if (_adapter == null)
                {
                    throw new AlviVelException("Please Call AlviVelIoC.SetUp() first, before using AlviVelIoC.", AlviVelException.ExternalCode.DeveloperMistake);
                }

                return _adapter;
            }
        }

        public static void SetUp(IAlviVelIoCAdapter adapter)
        {
            _adapter = adapter;
        }

        /// <summary>
        /// Lets callers check for a prior SetUp without triggering the exception thrown by Adapter.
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
            Adapter.RegisterAsSingleton(instance);
        }

        public static void RegisterAsSingleton<TInterface>(IEnumerable<TInterface> instances) where TInterface : class
        {
            Adapter.RegisterAsSingleton(instances);
        }

        public static void RegisterAsFunction<TInterface>(Func<IContext, TInterface> creator) where TInterface : class
        {
            Adapter.RegisterAsFunction(creator);
        }

        public static void RegisterAsSingleton<TInterface>(Func<IContext, TInterface> creator) where TInterface : class
        {
            Adapter.RegisterAsSingleton(creator);
        }

        /// <summary>
        /// An empty collection never reads Adapter, so it does not throw even before SetUp. With
        /// the Ninject adapter each descriptor first unbinds its service type, so when two
        /// descriptors share a type only the later one remains.
        /// </summary>
        public static void RegisterServiceCollection(IServiceCollection serviceCollection)
        {
            foreach (var serviceDescriptor in serviceCollection)
            {
                Adapter.RegisterServiceDescriptor(serviceDescriptor);
            }
        }

        public static TInterface Resolve<TInterface>() where TInterface : class
        {
            return Adapter.Resolve<TInterface>();
        }
    }
}
