/*
 * Holds the types in a HashSet, starting from the types given at construction. Enumeration order
 * follows the set and is not guaranteed.
 */
using AlviVel.Common.Serialisation;
using System;
using System.Collections;
using System.Collections.Generic;

namespace AlviVel.Common.Typing
{
    public abstract class TypeContainerBase : IEnumerable<Type>
    {
        protected readonly HashSet<Type> Types = new HashSet<Type>();
        /// <summary>
        /// The field initializer runs first, so Types exists before the union; a null argument
        /// makes UnionWith throw.
        /// </summary>
        protected TypeContainerBase(IEnumerable<Type> types) => Types.UnionWith(types);

        public TypeCache ToCache() => new TypeCache(Types);

        public IEnumerator<Type> GetEnumerator() => Types.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();


    }
}
