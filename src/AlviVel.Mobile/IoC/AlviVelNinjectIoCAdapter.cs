/*
 * Adapts a Ninject StandardKernel, created once per adapter, to the IoC adapter interface. Each
 * register method first unbinds the interface, so a new registration replaces earlier bindings for
 * it instead of adding to them. Resolve asks the kernel directly for the interface.
 */
using System;
using System.Collections.Generic;
using Ninject;
using Ninject.Activation;

namespace AlviVel.Mobile.IoC
{
    public class AlviVelNinjectIoCAdapter : IAlviVelIoCAdapter
    {
        private readonly StandardKernel _kernel;

        public AlviVelNinjectIoCAdapter()
        {
            _kernel = new StandardKernel();
        }

        public void Register<TInterface, TImplementation>() where TInterface : class where TImplementation : class, TInterface
        {
            // Unbinding first keeps a single binding per interface; without it a second
            // registration would add a binding, and Get would then find more than one.
            _kernel.Unbind<TInterface>();
            _kernel.Bind<TInterface>().To<TImplementation>();
        }

        public void RegisterAsSingleton<TInterface, TImplementation>() where TInterface : class where TImplementation : class, TInterface
        {
            _kernel.Unbind<TInterface>();
            // Singleton scope makes the kernel create one instance and return it on every resolve.
            _kernel.Bind<TInterface>().To<TImplementation>().InSingletonScope();
        }

        public void RegisterAsSingleton<TInterface>(TInterface instance) where TInterface : class
        {
            _kernel.Unbind<TInterface>();
            // ToConstant returns this same instance on every resolve.
            _kernel.Bind<TInterface>().ToConstant(instance);
        }

        public void RegisterAsSingleton<T>(IEnumerable<T> services) where T : class
        {
            // Unbinding once before the loop lets all the given instances be bound together; an
            // empty sequence leaves the interface with no binding.
            _kernel.Unbind<T>();
            foreach (var instance in services)
            {
                _kernel.Bind<T>().ToConstant(instance);
            }
        }

        public void RegisterAsFunction<TInterface>(Func<IContext, TInterface> factory) where TInterface : class
        {
            _kernel.Unbind<TInterface>();
            // The factory runs on every resolve.
            _kernel.Bind<TInterface>().ToMethod(factory);
        }

        public void RegisterAsSingleton<TInterface>(Func<IContext, TInterface> factory) where TInterface : class
        {
            _kernel.Unbind<TInterface>();
            // The factory runs on the first resolve only, and its result is reused after that.
            _kernel.Bind<TInterface>().ToMethod(factory).InSingletonScope();
        }

        public TInterface Resolve<TInterface>() where TInterface : class
        {
            return _kernel.Get<TInterface>();
        }
    }
}
