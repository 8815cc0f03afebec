/*
 * Wraps dependency registration and resolution behind one interface, so callers register types,
 * instances, sets of instances or factories and later resolve by interface.
 */
using System;
using System.Collections.Generic;

namespace AlviVel.Mobile.IoC
{
    public interface IAlviVelIoCAdapter
    {

        void Register<TInterface, TImplementation>()
            where TInterface : class
            where TImplementation : class, TInterface;

        void RegisterAsSingleton<TInterface, TImplementation>()
            where TInterface : class
            where TImplementation : class, TInterface;
        void RegisterAsSingleton<TInterface>(TInterface instance) where TInterface : class;
        void RegisterAsSingleton<TInterface>(IEnumerable<TInterface> instances) where TInterface : class;
        /// <summary>
        /// Both factory forms receive a Ninject activation context; this one is named as a plain
        /// function registration, while the RegisterAsSingleton overload takes the same delegate
        /// type.
        /// </summary>
        void RegisterAsFunction<TInterface>(Func<Ninject.Activation.IContext, TInterface> instance) where TInterface : class;
        void RegisterAsSingleton<TInterface>(Func<Ninject.Activation.IContext, TInterface> factory) where TInterface : class;

        TInterface Resolve<TInterface>() where TInterface : class;
    }
}
