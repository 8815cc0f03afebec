/*
 * Wraps any object as a queue entry whose Data is the serialiser's string form of it, with a fresh
 * Id and the current UTC time as Insertion. The parameterless constructor leaves Data and
 * Insertion unset, so their getters throw until they are assigned.
 */
using System;
using JetBrains.Annotations;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Time;

namespace AlviVel.Common.Collections.Queue {
    public class JsonQueueItem : QueueItem<string> {
        public JsonQueueItem() { }

        public JsonQueueItem(
            [NotNull] object value,
            [NotNull] ISerialisation serialiser,
            [NotNull] ITimeNow timeNow
        ) {
            if (value == null) {
                throw new ArgumentNullException(nameof(value), "[NullGuard] value is null.");
            }

            if (serialiser == null) {
                throw new ArgumentNullException(nameof(serialiser), "[NullGuard] serialiser is null.");
            }

            if (timeNow == null) {
                throw new ArgumentNullException(nameof(timeNow), "[NullGuard] timeNow is null.");
            }

            Id = Guid.NewGuid();
            Insertion = timeNow.UtcNow;
            Data = serialiser.Serialise(value);
        }
    }
}
