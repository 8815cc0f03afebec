/*
 * Ninject-backed implementation of the registration contract that also acts as a Xamvvm IoC
 * container and as an IServiceProvider. A single lazily created instance owns one StandardKernel.
 * The constructor binds IServiceProvider to the adapter itself, so resolved types can ask for the
 * provider. Every registration method unbinds the service type before binding, so the latest
 * registration replaces earlier ones instead of adding to them. RegisterServiceDescriptor turns
 * Microsoft.Extensions.DependencyInjection descriptors into Ninject bindings, while the Xamvvm
 * registration methods refuse to register anything and leave resolution as the only Xamvvm path.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;
using Ninject;
using Ninject.Activation;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.IoC
{
    public class AlviVelNinjectIoCAdapter : IAlviVelIoCAdapter, IXamvvmIoC, IServiceProvider
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode is thread-safe, so concurrent first reads of Instance
        /// build only one adapter and one kernel.
        /// </summary>
        private static readonly Lazy<AlviVelNinjectIoCAdapter> Lazy =
            new Lazy<AlviVelNinjectIoCAdapter>(() => new AlviVelNinjectIoCAdapter());

        private readonly StandardKernel _kernel;

        /// <summary>
        /// Private, so Instance is the only way to get an adapter, and every caller shares the same
        /// kernel.
        /// </summary>
        private AlviVelNinjectIoCAdapter()
        {
            _kernel = new StandardKernel();
            _kernel.Bind<IServiceProvider>().ToConstant(this);
        }

        public static AlviVelNinjectIoCAdapter Instance => Lazy.Value;

        public void Register<TInterface, TImplementation>()
            where TInterface : class
            where TImplementation : class, TInterface
        {
            _kernel.Unbind<TInterface>();
            _kernel.Bind<TInterface>().To<TImplementation>();
        }

        public void RegisterAsSingleton<TInterface, TImplementation>()
            where TInterface : class
            where TImplementation : class, TInterface
        {
            _kernel.Unbind<TInterface>();
            _kernel.Bind<TInterface>().To<TImplementation>().InSingletonScope();
        }

        public void RegisterAsSingleton<TInterface>(TInterface instance) where TInterface : class
        {
            _kernel.Unbind<TInterface>();
            _kernel.Bind<TInterface>().ToConstant(instance);
        }

        /// <summary>
        /// Unbinds once before the loop rather than once per item, so every item in the sequence
        /// stays bound as its own constant. An empty sequence leaves T with no binding at all.
        /// </summary>
        public void RegisterAsSingleton<T>(IEnumerable<T> services) where T : class
        {
            _kernel.Unbind<T>();
            foreach (var service in services)
            {
                _kernel.Bind<T>().ToConstant(service);
            }
        }

        /// <summary>
        /// The factory runs on every resolution and receives Ninject's activation context. The
        /// singleton overload below keeps its first result instead.
        /// </summary>
        public void RegisterAsFunction<TInterface>(Func<IContext, TInterface> factory) where TInterface : class
        {
            _kernel.Unbind<TInterface>();
            _kernel.Bind<TInterface>().ToMethod(factory);
        }

        public void RegisterAsSingleton<TInterface>(Func<IContext, TInterface> factory) where TInterface : class
        {
            _kernel.Unbind<TInterface>();
            _kernel.Bind<TInterface>().ToMethod(factory).InSingletonScope();
        }

        /// <summary>
        /// Only the Singleton and Transient lifetimes are handled. A Scoped descriptor, or one with
        /// none of the checked implementation members set, reaches the NotImplementedException. For
        /// singletons an existing instance wins over a type, and a type wins over a factory. A
        /// transient descriptor that carries only an instance also throws.
        /// </summary>
        public void RegisterServiceDescriptor(ServiceDescriptor serviceDescriptor)
        {
            if (serviceDescriptor.Lifetime == ServiceLifetime.Singleton)
            {
                if (serviceDescriptor.ImplementationInstance != null)
                {
                    Bind().ToConstant(serviceDescriptor.ImplementationInstance);
                    return;
                }

                if (serviceDescriptor.ImplementationType != null)
                {
                    Bind().To(serviceDescriptor.ImplementationType).InSingletonScope();
                    return;
                }

                if (serviceDescriptor.ImplementationFactory != null)
                {
                    // The descriptor's factory expects an IServiceProvider, so the Ninject context
                    // is wrapped in ServiceProviderAdapter. Whatever the factory asks for is then
                    // resolved from the kernel that is activating this service.
                    Bind().ToMethod(context =>
                            serviceDescriptor.ImplementationFactory(new ServiceProviderAdapter(context)))
                        .InSingletonScope();
                    return;
                }
            }
            else if (serviceDescriptor.Lifetime == ServiceLifetime.Transient)
            {
                if (serviceDescriptor.ImplementationType != null)
                {
                    Bind().To(serviceDescriptor.ImplementationType).InTransientScope();
                    return;
                }

                if (serviceDescriptor.ImplementationFactory != null)
                {
                    Bind().ToMethod(context =>
                            serviceDescriptor.ImplementationFactory(new ServiceProviderAdapter(context)))
                        .InTransientScope();
                    return;
                }
            }
            throw new NotImplementedException($"Cannot register service descriptor: {serviceDescriptor}");

            // Local helper shared by every branch: it clears any existing binding for the
            // descriptor's service type before returning a fresh binding builder.
            Ninject.Syntax.IBindingToSyntax<object> Bind()
            {
                var type = serviceDescriptor.ServiceType;
                _kernel.Unbind(type);
                return _kernel.Bind(type);
            }
        }

        public TInterface Resolve<TInterface>() where TInterface : class
        {
            return _kernel.Get<TInterface>();
        }

        public object Resolve(Type resolveType)
        {
            return _kernel.Get(resolveType);
        }

        private class ServiceProviderAdapter : IServiceProvider
        {
            private readonly IContext _context;

            public ServiceProviderAdapter(IContext context)
            {
                _context = context;
            }

            /// <summary>
            /// Ninject's TryGet returns null when it cannot resolve the type, which matches the
            /// IServiceProvider rule that GetService returns null for unknown services.
            /// </summary>
            public object GetService(Type serviceType)
            {
                return _context.Kernel.TryGet(serviceType);
            }
        }

        #region IXamvvmIoc

        /// <summary>
        /// Xamvvm registration entry points always throw. Registrations must go through
        /// IAlviVelIoCAdapter instead.
        /// </summary>
        public void RegisterMultiInstance<RegisterType, RegisterImplementation>()
            where RegisterType : class
            where RegisterImplementation : class, RegisterType =>
            throw new NotImplementedException("Registrations are done via Ninject");

        public void RegisterMultiInstance(Type registerType, Type registerImplementation) =>
            throw new NotImplementedException("Registrations are done via Ninject");

        public void RegisterSingleton<RegisterType, RegisterImplementation>()
            where RegisterType : class
            where RegisterImplementation : class, RegisterType =>
            throw new NotImplementedException("Registrations are done via Ninject");

        public void RegisterSingleton(Type registerType, Type registerImplementation) =>
            throw new NotImplementedException("Registrations are done via Ninject");

        public void RegisterSingleton<RegisterType>(RegisterType instance) where RegisterType : class =>
            throw new NotImplementedException("Registrations are done via Ninject");

        /// <summary>
        /// Goes through Resolve and the kernel's Get, not TryGet, so it does not share
        /// ServiceProviderAdapter's null-for-unknown behaviour.
        /// </summary>
        public object GetService(Type serviceType)
        {
            return Resolve(serviceType);
        }

        #endregion IXamvvmIoc
    }
}
