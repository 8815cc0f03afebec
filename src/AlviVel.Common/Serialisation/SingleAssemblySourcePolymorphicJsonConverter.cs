using System;
using System.Collections.Generic;
using System.Linq;

namespace AlviVel.Common.Serialisation
{
    /// <summary>
    /// For serialising polymorphic classes where the derived types can be found in the assembly of the base class.
    /// </summary>
    /// <typeparam name="TBase">Base class</typeparam>
    /// <typeparam name="TRecognised">Base class subtype for types the serialiser knows</typeparam>
    /// <typeparam name="TUnrecognised">Base class subtype for the singular type the serialiser doesn't know</typeparam>
    public abstract class SingleAssemblySourcePolymorphicJsonConverter<TBase, TRecognised, TUnrecognised> : PolymorphicJsonConverter<TBase>
        where TRecognised : TBase
        where TUnrecognised : TBase, new()
    {
        /// <summary>
        /// Unlike the all-assemblies variant, this is per instance and scans only the assembly that
        /// declares TBase.
        /// </summary>
        protected readonly Lazy<Dictionary<Type, string>> LazyKnownPropertyChanges = new Lazy<Dictionary<Type, string>>(() =>
        {
            var dictionary = new Dictionary<Type, string>();

            // Derived types that live in other assemblies are not found and read back as the
            // fallback.
            foreach (var discoveredType in typeof(TBase).Assembly.GetTypes().Where(type => type.IsSubclassOf(typeof(TRecognised))))
            {
                dictionary.Add(discoveredType, discoveredType.Name);
            }

            return dictionary;
        });


        protected override TBase Fallback => new TUnrecognised();

        protected override Dictionary<Type, string> TypeNames => LazyKnownPropertyChanges.Value;
    }
}
