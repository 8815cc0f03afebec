/*
 * A type container built from a fixed set of types, which can project those types into closed
 * generic types.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlviVel.Common.Typing
{
    /// <summary>
    ///     Used when constructing type containers out of static, existing classes
    /// </summary>
    public class ReadonlyTypeContainer : TypeContainerBase
    {
        public ReadonlyTypeContainer(IEnumerable<Type> types)
            : base(types)
        {
        }

        /// <summary>
        /// The argument is checked as soon as the method is called, because this is not an
        /// iterator. The projection itself is deferred by Select, so MakeGenericType runs, and can
        /// throw on a constraint violation, only when the result is enumerated. For example, types
        /// {A, B} with typeof(List&lt;&gt;) yield List&lt;A&gt; and List&lt;B&gt;.
        /// </summary>
        public IEnumerable<Type> WrappedIn(Type genericTypeDefinition)
        {
            if (!genericTypeDefinition.IsGenericTypeDefinition)
            {
                throw new ArgumentException("Must be a generic type definition, e.g: typeof(OccurrenceResponse<>)",
                    nameof(genericTypeDefinition));
            }

            return this.Types.Select(type => genericTypeDefinition.MakeGenericType(type));
        }
    }
}
