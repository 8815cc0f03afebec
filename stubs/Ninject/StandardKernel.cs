// Stand-in for the Ninject package: a small working kernel with bindings, scopes and constructor injection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ninject.Activation;
using Ninject.Syntax;

namespace Ninject
{
    /// <summary>
    /// Each Bind adds one binding for its service type. Get uses the single binding of the type
    /// (more than one is an error); with none, a concrete class is built by constructor injection,
    /// choosing the public constructor with the most parameters that can all be resolved, and a
    /// sequence or array of a service gives every binding of it. Bindings are transient unless put
    /// in singleton scope; constants are always the same object.
    /// </summary>
    public class StandardKernel : IKernel
    {
        private readonly object _sync = new object();
        /// <summary>
        /// The map starts empty, unlike Ninject, whose kernel binds IKernel to itself as a
        /// constant. Here a Get of IKernel finds no binding and throws, and a constructor that
        /// takes an IKernel is passed over, unless the program binds it.
        /// </summary>
        private readonly Dictionary<Type, List<Binding>> _bindings = new Dictionary<Type, List<Binding>>();
        private readonly HashSet<object> _activating = new HashSet<object>();

        public IBindingToSyntax<T> Bind<T>()
        {
            return new BindingBuilder<T>(AddBinding(typeof(T)));
        }

        public IBindingToSyntax<object> Bind(Type service)
        {
            if (service == null) throw new ArgumentNullException(nameof(service));
            return new BindingBuilder<object>(AddBinding(service));
        }

        public void Unbind<T>()
        {
            Unbind(typeof(T));
        }

        public void Unbind(Type service)
        {
            lock (_sync)
            {
                _bindings.Remove(service);
            }
        }

        public T Get<T>()
        {
            return (T) Get(typeof(T));
        }

        public object Get(Type service)
        {
            if (service == null) throw new ArgumentNullException(nameof(service));

            // One lock for the whole activation, so singletons are built once; it is re-entrant
            // for factories that resolve through the kernel again.
            lock (_sync)
            {
                return Resolve(service);
            }
        }

        public object TryGet(Type service)
        {
            if (service == null) throw new ArgumentNullException(nameof(service));

            lock (_sync)
            {
                return CanResolveType(service) ? Resolve(service) : null;
            }
        }

        private Binding AddBinding(Type service)
        {
            var binding = new Binding(this, service);
            lock (_sync)
            {
                if (!_bindings.TryGetValue(service, out var list))
                {
                    list = new List<Binding>();
                    _bindings.Add(service, list);
                }

                list.Add(binding);
            }

            return binding;
        }

        private List<Binding> BindingsOf(Type service)
        {
            return _bindings.TryGetValue(service, out var list) ? list : new List<Binding>();
        }

        private object Resolve(Type service)
        {
            var bindings = BindingsOf(service);
            if (bindings.Count > 1)
            {
                throw new ActivationException($"More than one matching binding is available for {service}.");
            }

            if (bindings.Count == 1)
            {
                return Activate(bindings[0]);
            }

            var elementType = ElementTypeOfSequence(service);
            if (elementType != null)
            {
                var items = BindingsOf(elementType).ToList();
                var array = Array.CreateInstance(elementType, items.Count);
                for (var i = 0; i < items.Count; i++)
                {
                    array.SetValue(Activate(items[i]), i);
                }

                return service.IsArray || service.IsInterface
                    ? array
                    : Activator.CreateInstance(service, array);
            }

            if (IsSelfBindable(service))
            {
                return Construct(service);
            }

            throw new ActivationException(
                $"No matching binding is available for {service}, and the type is not self-bindable.");
        }

        private object Activate(Binding binding)
        {
            if (binding.Singleton && binding.HasInstance)
            {
                return binding.Instance;
            }

            if (!_activating.Add(binding))
            {
                throw new ActivationException($"Cyclical dependency detected while activating {binding.Service}.");
            }

            try
            {
                var instance = binding.Provider(new Context(this));
                if (binding.Singleton)
                {
                    // The instance stays on the binding and nothing disposes it. This kernel is
                    // not IDisposable, whereas a Ninject kernel deactivates and disposes the
                    // IDisposable instances it has cached when it is disposed.
                    binding.Instance = instance;
                    binding.HasInstance = true;
                }

                return instance;
            }
            finally
            {
                _activating.Remove(binding);
            }
        }

        internal object Construct(Type implementation)
        {
            if (!IsSelfBindable(implementation))
            {
                throw new ActivationException($"{implementation} cannot be constructed.");
            }

            if (!_activating.Add(implementation))
            {
                throw new ActivationException($"Cyclical dependency detected while constructing {implementation}.");
            }

            try
            {
                // Only constructor injection happens here. Unlike Ninject, a constructor marked
                // [Inject] is not preferred, and properties and methods marked [Inject] are not
                // injected after the object is built.
                var constructor = implementation
                    .GetConstructors(BindingFlags.Public | BindingFlags.Instance)
                    .OrderByDescending(c => c.GetParameters().Length)
                    .FirstOrDefault(c => c.GetParameters().All(CanResolve));

                if (constructor == null)
                {
                    throw new ActivationException($"{implementation} has no public constructor whose parameters can all be resolved.");
                }

                var arguments = constructor.GetParameters()
                    .Select(p => CanResolveType(p.ParameterType) ? Resolve(p.ParameterType) : p.DefaultValue)
                    .ToArray();

                return constructor.Invoke(arguments);
            }
            finally
            {
                _activating.Remove(implementation);
            }
        }

        private bool CanResolve(ParameterInfo parameter)
        {
            return CanResolveType(parameter.ParameterType) || parameter.HasDefaultValue;
        }

        private bool CanResolveType(Type type)
        {
            return BindingsOf(type).Count > 0 || ElementTypeOfSequence(type) != null || IsSelfBindable(type);
        }

        private static bool IsSelfBindable(Type type)
        {
            return type.IsClass
                   && !type.IsAbstract
                   && type != typeof(string)
                   && !type.ContainsGenericParameters
                   && !typeof(Delegate).IsAssignableFrom(type);
        }

        /// <summary>
        /// The element type when the request is an array, List&lt;T&gt; or one of the sequence
        /// interfaces an array implements; otherwise null.
        /// </summary>
        private static Type ElementTypeOfSequence(Type type)
        {
            if (type.IsArray)
            {
                return type.GetElementType();
            }

            if (!type.IsGenericType)
            {
                return null;
            }

            var definition = type.GetGenericTypeDefinition();
            return definition == typeof(IEnumerable<>)
                   || definition == typeof(ICollection<>)
                   || definition == typeof(IList<>)
                   || definition == typeof(IReadOnlyCollection<>)
                   || definition == typeof(IReadOnlyList<>)
                   || definition == typeof(List<>)
                ? type.GetGenericArguments()[0]
                : null;
        }

        private class Context : IContext
        {
            public Context(IKernel kernel)
            {
                Kernel = kernel;
            }

            public IKernel Kernel { get; }
        }

        private class Binding
        {
            public Binding(StandardKernel kernel, Type service)
            {
                Service = service;
                // A binding with no target builds the service type itself.
                Provider = context => kernel.Construct(service);
            }

            public Type Service { get; }
            public Func<IContext, object> Provider { get; set; }
            public bool Singleton { get; set; }
            public bool HasInstance { get; set; }
            public object Instance { get; set; }
        }

        private class BindingBuilder<T> : IBindingToSyntax<T>, IBindingInSyntax<T>
        {
            private readonly Binding _binding;

            public BindingBuilder(Binding binding)
            {
                _binding = binding;
            }

            public IBindingInSyntax<T> To<TImplementation>() where TImplementation : T
            {
                return To(typeof(TImplementation));
            }

            public IBindingInSyntax<T> To(Type implementation)
            {
                if (implementation == null) throw new ArgumentNullException(nameof(implementation));
                _binding.Provider = context => ((StandardKernel) context.Kernel).Construct(implementation);
                return this;
            }

            public IBindingInSyntax<T> ToConstant(T value)
            {
                _binding.Provider = context => value;
                _binding.Singleton = true;
                _binding.Instance = value;
                _binding.HasInstance = true;
                return this;
            }

            public IBindingInSyntax<T> ToMethod(Func<IContext, T> method)
            {
                if (method == null) throw new ArgumentNullException(nameof(method));
                _binding.Provider = context => method(context);
                return this;
            }

            public IBindingInSyntax<T> InSingletonScope()
            {
                _binding.Singleton = true;
                return this;
            }

            public IBindingInSyntax<T> InTransientScope()
            {
                // A constant stays the same object whatever its scope.
                if (!_binding.HasInstance)
                {
                    _binding.Singleton = false;
                }

                return this;
            }
        }
    }
}
