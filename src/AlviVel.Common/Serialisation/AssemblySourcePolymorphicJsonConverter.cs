using System;
using System.Collections.Generic;
using System.Linq;

namespace AlviVel.Common.Serialisation
{
    /// <summary>
    /// For serialising Polymorphic objects whose derived types can be found in the assembly running this code.
    /// </summary>
    /// <typeparam name="TBase">Base class</typeparam>
    /// <typeparam name="TRecognised">Base class subtype for types the serialiser knows</typeparam>
    /// <typeparam name="TUnrecognised">Base class subtype for the singular type the serialiser doesn't know</typeparam>
    public abstract class AssemblySourcePolymorphicJsonConverter<TBase, TRecognised, TUnrecognised> : PolymorphicJsonConverter<TBase>
        where TRecognised : TBase
        where TUnrecognised : TBase, new()
    {
        /// <summary>
        /// Built once per closed generic type on first use, scanning every assembly loaded at that
        /// moment; assemblies loaded later are never seen.
        /// </summary>
        private static readonly Lazy<Dictionary<Type, string>> _lazyKnownPropertyChanges = new Lazy<Dictionary<Type, string>>(() =>
        {
            var dictionary = new Dictionary<Type, string>();

            // IsSubclassOf excludes TRecognised itself, so only types derived from it get names.
            foreach (var discoveredType in AppDomain.CurrentDomain.GetAssemblies().SelectMany(assembly => assembly.GetTypes().Where(type => type.IsSubclassOf(typeof(TRecognised)))))
            {
                // Keys are the short type name, so two discovered types sharing a Name in
                // different namespaces map to the same name and break name-to-type lookup.
                dictionary.Add(discoveredType, discoveredType.Name);
            }

            return dictionary;
        });

        /// <summary>
        /// A new fallback instance is made on every access.
        /// </summary>
        protected override TBase Fallback => new TUnrecognised();

        protected override Dictionary<Type, string> TypeNames => _lazyKnownPropertyChanges.Value;
    }
}
