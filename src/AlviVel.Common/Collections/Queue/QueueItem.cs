/*
 * Base entry for a stored queue, made of an Id, an Insertion time that orders the queue and a Data
 * payload of type T. Insertion and Data reject null when set and throw when read while unset. Two
 * items are equal when their Id and Insertion match; Data takes no part in equality or hashing.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Time;

namespace AlviVel.Common.Collections.Queue {
    public class QueueItem<T> : IIdentifiable, IEquatable<QueueItem<T>> {
        [NotNull]
        private UtcTime _insertion;

        [NotNull]
        private T _data;

        public QueueItem() { }

        /// <summary>
        /// Throws on null instead of returning false. An object that is not a QueueItem&lt;T&gt;
        /// becomes null through the as cast, so the typed overload throws for it as well.
        /// </summary>
        public override bool Equals(object obj) {
            if (obj == null) {
                throw new ArgumentNullException(nameof(obj), "[NullGuard] obj is null.");
            }

            return Equals(obj as QueueItem<T>);
        }

        public bool Equals(QueueItem<T> other) {
            if (other == null) {
                throw new ArgumentNullException(nameof(other), "[NullGuard] other is null.");
            }

            return other != null &&
                   Id.Equals(other.Id) &&
                   EqualityComparer<UtcTime>.Default.Equals(Insertion, other.Insertion);
        }

        /// <summary>
        /// Mixes Id and then Insertion into the hash, the same fields Equals compares, so equal
        /// items get equal hashes.
        /// </summary>
        public override int GetHashCode() {
            int hashCode = -709740658;
            hashCode = hashCode * -1521134295 + EqualityComparer<Guid>.Default.GetHashCode(Id);
            hashCode = hashCode * -1521134295 + EqualityComparer<UtcTime>.Default.GetHashCode(Insertion);
            return hashCode;
        }

        public override string ToString() {
            return Stringify.Class(this) ?? throw new InvalidOperationException(
                       "[NullGuard] Return value of method 'System.String AlviVel.Common.Collections.Queue.QueueItem`1::ToString()' is null.");
        }

        [NotNull]
        public UtcTime Insertion {
            // Reading before a value is set throws InvalidOperationException rather than returning
            // null.
            get => _insertion ?? throw new InvalidOperationException(
                       "[NullGuard] Return value of property 'AlviVel.Common.Time.UtcTime AlviVel.Common.Collections.Queue.QueueItem`1::Insertion()' is null.");
            set {
                if (value == null) {
                    throw new ArgumentNullException(nameof(value),
                        "[NullGuard] Cannot set the value of property 'AlviVel.Common.Time.UtcTime AlviVel.Common.Collections.Queue.QueueItem`1::Insertion()' to null.");
                }

                _insertion = value;
            }
        }

        [NotNull]
        public T Data {
            get {
                // The field is copied into a local so the null check and the return see the same
                // value.
                T data = _data;

                if (data == null) {
                    throw new InvalidOperationException(
                        "[NullGuard] Return value of property 'T AlviVel.Common.Collections.Queue.QueueItem`1::Data()' is null.");
                }

                return data;
            }
            set {
                if (value == null) {
                    throw new ArgumentNullException(nameof(value),
                        "[NullGuard] Cannot set the value of property 'T AlviVel.Common.Collections.Queue.QueueItem`1::Data()' to null.");
                }

                _data = value;
            }
        }

        /// <summary>
        /// Every instance starts with a new Guid, and a derived constructor may replace it, as
        /// JsonQueueItem's does.
        /// </summary>
        public Guid Id { get; set; } = Guid.NewGuid();
    }
}
