/*
 * Wraps a copy of a sequence as a read-only list that is checked once, at construction, to hold at
 * least one element. With returns a new list with one more item, so the non-empty rule holds for
 * every instance and an existing list is never changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace AlviVel.Common.Collections
{
    public class NonEmptyReadOnlyList<T> : IReadOnlyList<T>
    {
        private readonly IReadOnlyList<T> _internal;

        public NonEmptyReadOnlyList(IEnumerable<T> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items), "[NullGuard] items is null.");
            }

            // ToList copies the items, so the source can change later without affecting this list.
            // The emptiness check runs on that copy.
            var list = items.ToList();

            if (!list.Any())
            {
                throw new ArgumentException("Cannot be empty", nameof(items));
            }

            _internal = list;
        }

        public IEnumerator<T> GetEnumerator()
        {
            var ienumerator = _internal.GetEnumerator();
            if (ienumerator == null)
            {
                throw new InvalidOperationException("[NullGuard] Return value of method 'System.Collections.Generic.IEnumerator`1<T> AlviVel.Common.Collections.NonEmptyReadOnlyList`1::GetEnumerator()' is null.");
            }
            return ienumerator;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // Delegates to the generic enumerator so that both forms walk the same inner list.
            var ienumerable = GetEnumerator();
            if (ienumerable == null)
            {
                throw new InvalidOperationException("[NullGuard] Return value of method 'System.Collections.IEnumerator AlviVel.Common.Collections.NonEmptyReadOnlyList`1::System.Collections.IEnumerable.GetEnumerator()' is null.");
            }
            return ienumerable;
        }

        public int Count => _internal.Count;

        public T this[int index]
        {
            get
            {
                // An out-of-range index throws from the inner list. A null element, which the
                // constructor accepts, throws InvalidOperationException here instead of being
                // returned.
                var idxVal = _internal[index];
                if (idxVal == null)
                {
                    throw new InvalidOperationException("[NullGuard] Return value of property 'T AlviVel.Common.Collections.NonEmptyReadOnlyList`1::Item(System.Int32)' is null.");
                }
                return idxVal;
            }
        }

        /// <summary>
        /// Null items are rejected. The new list copies the current items and adds the new one at
        /// the end: [a, b].With(c) gives [a, b, c], while the receiver stays [a, b].
        /// </summary>
        public NonEmptyReadOnlyList<T> With(T item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item), "[NullGuard] item is null.");
            }

            var list = new NonEmptyReadOnlyList<T>(_internal.Append(item));
            if (list == null)
            {
                throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Collections.NonEmptyReadOnlyList`1<T> AlviVel.Common.Collections.NonEmptyReadOnlyList`1::With(T)' is null.");
            }
            return list;
        }
    }
}
