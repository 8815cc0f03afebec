/*
 * Carries the single non-null item that a queue added or removed to the Enqueued and Dequeued
 * handlers; constructing it with null throws.
 */
using System;
using JetBrains.Annotations;

namespace AlviVel.Common.Collections.Queue {
    public class QueueEventArgs<T> : EventArgs {
        [NotNull]
        private readonly T _item;

        public QueueEventArgs([NotNull] T item) {
            if (item == null) {
                throw new ArgumentNullException(nameof(item), "[NullGuard] item is null.");
            }

            _item = item;
        }

        [NotNull]
        public T Item => _item;
    }
}
