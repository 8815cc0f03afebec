/*
 * Maps each registered type to a factory delegate and resolves by calling it, falling back to
 * building the requested type itself. Singleton registrations wrap construction in a Lazy created
 * at registration time, so the object is built on first resolve and the same one returned
 * afterwards, while multi-instance registrations build a new object every time. Construction goes
 * back through Resolve for each constructor parameter, so dependencies follow the same
 * registered-or-built rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace AlviVel.Xamvvm.Core.Dependencies
{
    /// <summary>
    /// Container used when the app supplies none. A registered type resolves to its
    /// registration; any other concrete type is built through its public constructor with the
    /// fewest parameters, each parameter resolved the same way.
    /// </summary>
    public class DefaultXamvvmIoC : IXamvvmIoC
    {
        /// <summary>
        /// Registering a type again replaces its factory; later resolves use the newest one.
        /// </summary>
        private readonly Dictionary<Type, Func<object>> _registrations = new Dictionary<Type, Func<object>>();

        public void RegisterSingleton<RegisterType>(RegisterType instance) where RegisterType : class
        {
            // The given object is captured as is, so every resolve returns that same instance.
            Register(typeof(RegisterType), () => instance);
        }

        public void RegisterSingleton<RegisterType, RegisterImplementation>()
            where RegisterType : class
            where RegisterImplementation : class, RegisterType
        {
            RegisterSingleton(typeof(RegisterType), typeof(RegisterImplementation));
        }

        public void RegisterSingleton(Type registerType, Type registerImplementation)
        {
            // Lazy defaults to thread-safe creation, so concurrent first resolves build one
            // instance; its dependencies are resolved then, not at registration, so registration
            // order does not matter before that first resolve.
            var instance = new Lazy<object>(() => Create(registerImplementation));
            Register(registerType, () => instance.Value);
        }

        public void RegisterMultiInstance<RegisterType, RegisterImplementation>()
            where RegisterType : class
            where RegisterImplementation : class, RegisterType
        {
            RegisterMultiInstance(typeof(RegisterType), typeof(RegisterImplementation));
        }

        public void RegisterMultiInstance(Type registerType, Type registerImplementation)
        {
            // No caching: each resolve runs Create, including resolving every constructor
            // dependency anew.
            Register(registerType, () => Create(registerImplementation));
        }

        public ResolveType Resolve<ResolveType>() where ResolveType : class
        {
            return (ResolveType)Resolve(typeof(ResolveType));
        }

        public object Resolve(Type resolveType)
        {
            Func<object> registration;
            lock (_registrations)
            {
                // Only the lookup is locked; the factory runs outside it, so slow construction
                // does not block other lookups.
                _registrations.TryGetValue(resolveType, out registration);
            }

            return registration != null ? registration() : Create(resolveType);
        }

        private void Register(Type registerType, Func<object> resolve)
        {
            lock (_registrations)
            {
                _registrations[registerType] = resolve;
            }
        }

        private object Create(Type type)
        {
            // Abstract types and interfaces can only be resolved through a registration.
            if (type.IsAbstract || type.IsInterface)
                throw new XamvvmException($"{type.FullName} is not registered and cannot be constructed");

            // Fewest parameters wins: with constructors () and (ILog), () is used; equal counts
            // keep the order GetConstructors returns.
            var constructor = type.GetConstructors(BindingFlags.Public | BindingFlags.Instance)
                .OrderBy(c => c.GetParameters().Length)
                .FirstOrDefault()
                ?? throw new XamvvmException($"{type.FullName} has no public constructor");

            // Each parameter is resolved recursively, so a registered parameter type uses its
            // registration and any other is built the same way.
            var arguments = constructor.GetParameters()
                .Select(p => Resolve(p.ParameterType))
                .ToArray();
            return constructor.Invoke(arguments);
        }
    }
}
