/*
 * Builds a set of distinct types. Calls can be chained because each Add returns this, and the set
 * can then be frozen into a read-only container or a cache.
 */
using AlviVel.Common.Serialisation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlviVel.Common.Typing
{
    public class TypeContainer : TypeContainerBase
    {
        public TypeContainer() : this(Enumerable.Empty<Type>()) { }
        private TypeContainer(IEnumerable<Type> types) : base(types) { }

        public TypeContainer Add<T>()
        {
            // Adding a type already present leaves the set unchanged.
            Types.Add(typeof(T));

            return this;
        }

        public TypeContainer Add(IEnumerable<Type> types)
        {
            if (types == null)
                throw new ArgumentNullException(nameof(types));

            // UnionWith merges the incoming types and skips duplicates.
            Types.UnionWith(types);

            return this;
        }

        public ReadonlyTypeContainer ToReadonly() => new ReadonlyTypeContainer(Types);

    }
}
