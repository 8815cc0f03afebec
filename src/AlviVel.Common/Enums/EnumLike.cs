using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace AlviVel.Common.Enums
{
    /// <summary>
    /// This is more like a dictionary where the values are not known at runtime at compile-time
    /// </summary>
    /// <remarks>Enums cannot be implemented, using library and warnings to stop this (with override)</remarks>
    // ReSharper disable once InconsistentNaming
    public abstract class EnumLike<T> where T : EnumLike<T>
    {
        // For more flexible deserilaisation
        // Using index rather than name, in case certain update looses order (as we're not maintaining spots)
        private static readonly List<T> InternalInstances = new List<T>();

        /// <summary>
        /// Items appear in the order the subclass constructs them, and each item's position in this
        /// list is its Index.
        /// </summary>
        public static IReadOnlyCollection<T> All => InternalInstances.AsReadOnly();

        /// <summary>
        /// Runs once per closed type T and enforces the pattern: T must be sealed and have no
        /// public constructors, otherwise this throws ArgumentException.
        /// </summary>
        static EnumLike()
        {
            var type = typeof(T);
            if (!type.IsSealed) throw new ArgumentException(type.FullName + " must be sealed");
            if (type.GetConstructors(BindingFlags.Instance | BindingFlags.Public).Any())
                throw new ArgumentException(type.FullName + " must not have any public constructors");
            // Force initialization of the static constructrs of the child type
            RuntimeHelpers.RunClassConstructor(type.TypeHandle);
        }

        /// <summary>
        /// Each construction appends itself, so subclasses must create instances only in static
        /// field initialisers, or the indexes shift.
        /// </summary>
        protected EnumLike()
        {
            var t = this as T;
            if (t == null) throw new ArgumentException();
            InternalInstances.Add(t);
        }

        /// <summary>
        /// MAP FROM INSTANCES TO INDEX
        /// </summary>
        public static T FromIndex(int index)
        {
            // Throws ArgumentOutOfRangeException for an index outside 0 to All.Count - 1.
            return InternalInstances[index];
        }

        // The index helps serialise this in a simple way
        public int Index => InternalInstances.IndexOf((T) this);
        /// <summary>
        /// Assumes the public static fields of type T are declared in the same order as the
        /// instances are constructed. For example, the instance at Index 2 gets the name of the
        /// third such field by metadata order.
        /// </summary>
        public string Name => typeof(T)
            .GetFields(BindingFlags.Static | BindingFlags.Public)
            .Where(@field => @field.FieldType == typeof(T))
            .OrderBy(@field => @field.MetadataToken)
            .Select(@field => @field.Name)
            .ElementAt(Index);

        public override string ToString() => typeof(T).Name + "." + Name;
    }
}
