/*
 * Declares the operations AlviVelIoC forwards to: registration by type, instance, sequence or
 * factory; a bridge for dependency-injection service descriptors; and generic resolution.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;
using Ninject.Activation;

namespace AlviVel.Mobile.IoC
{
    /// <summary>
    /// Registration and resolution contract behind AlviVelIoC. Implementations receive Ninject's
    /// IContext in factory overloads, so the contract is tied to Ninject.
    /// </summary>
    public interface IAlviVelIoCAdapter
    {
        void Register<TInterface, TImplementation>()
            where TInterface : class
            where TImplementation : class, TInterface;

        void RegisterAsSingleton<TInterface, TImplementation>()
            where TInterface : class
            where TImplementation : class, TInterface;

        void RegisterAsSingleton<TInterface>(TInterface instance) where TInterface : class;
        /// <summary>
        /// AlviVelNinjectIoCAdapter clears TInterface once, then binds each element of the sequence
        /// as a separate constant.
        /// </summary>
        void RegisterAsSingleton<TInterface>(IEnumerable<TInterface> instances) where TInterface : class;

        /// <summary>
        /// AlviVelNinjectIoCAdapter invokes this delegate on every resolution, whereas the
        /// singleton factory overload below keeps its first result.
        /// </summary>
        void RegisterAsFunction<TInterface>(Func<IContext, TInterface> instance)
            where TInterface : class;

        void RegisterAsSingleton<TInterface>(Func<IContext, TInterface> factory) where TInterface : class;

        void RegisterServiceDescriptor(ServiceDescriptor serviceDescriptor);

        TInterface Resolve<TInterface>() where TInterface : class;
    }
}
