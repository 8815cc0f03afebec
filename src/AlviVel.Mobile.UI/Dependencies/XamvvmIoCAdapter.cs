/*
 * Adapts an IServiceProvider to the IXamvvmIoC interface so Xamvvm resolution goes through
 * Microsoft.Extensions.DependencyInjection, while every registration method throws
 * NotSupportedException.
 */
using Microsoft.Extensions.DependencyInjection;
using AlviVel.Xamvvm.Core;
using System;

namespace AlviVel.Mobile.UI.Dependencies
{
    public class XamvvmIoCAdapter : IXamvvmIoC
    {
        private readonly IServiceProvider _serviceProvider;
        public XamvvmIoCAdapter(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        public object Resolve(Type resolveType)
        {
            // Builds a new instance on each call, even when the type is registered as a singleton.
            // Constructor arguments come from the provider, so an abstract type or an unresolvable
            // dependency throws.
            return ActivatorUtilities.CreateInstance(_serviceProvider, resolveType);
        }

        public TResolveType Resolve<TResolveType>() where TResolveType : class
        {
            return ActivatorUtilities.CreateInstance<TResolveType>(_serviceProvider);
        }

        public void RegisterMultiInstance(Type registerType, Type registerImplementation) => throw RegistrationNotSupported();

        public void RegisterSingleton(Type registerType, Type registerImplementation) => throw RegistrationNotSupported();

        public void RegisterSingleton<RegisterType>(RegisterType instance) where RegisterType : class => throw RegistrationNotSupported();

        /// <summary>
        /// Explicit implementations, reachable only through an IXamvvmIoC reference.
        /// </summary>
        void IXamvvmIoC.RegisterMultiInstance<RegisterType, RegisterImplementation>() => throw RegistrationNotSupported();

        void IXamvvmIoC.RegisterSingleton<RegisterType, RegisterImplementation>() => throw RegistrationNotSupported();

        /// <summary>
        /// Returns rather than throws, so each member can use it in a throw expression.
        /// </summary>
        private static NotSupportedException RegistrationNotSupported()
        {
            return new NotSupportedException("Registration is not supported by XamvvmIoCAdapter");
        }
    }
}
