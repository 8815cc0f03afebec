/*
 * Typed identifier wrapping a Guid. T only tags the id, so ids of different entities cannot be
 * mixed up by type. Equality and hashing depend on the Guid and, for Equals, on T too.
 * Serialisation goes through the converter attribute as a bare Guid.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using AlviVel.Common.Domain;

namespace AlviVel.Common.Identification
{
    /// <summary>
    /// Json.NET cannot close an open generic converter named in an attribute, so the attribute
    /// names the non-generic GenericIdConverter, which hands each Id type to GenericIdConverter&lt;T&gt;.
    /// </summary>
    [JsonConverter(typeof(GenericIdConverter))]
    public class Id<T>
    {
        public Id(Guid guid)
        {
            AsGuid = guid;
        }

        /// <summary>
        /// Each call creates a fresh random Guid.
        /// </summary>
        public static Id<T> Generate() => new Id<T>(Guid.NewGuid());
    
        public Guid AsGuid { get; }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            // An Id<User> and an Id<Dog> holding the same Guid are not equal here, because the
            // type test requires the same T.
            return obj is Id<T> other && AsGuid.Equals(other.AsGuid);
        }

        public override int GetHashCode()
        {
            // Depends only on AsGuid, so ids that Equals treats as equal always hash alike.
            return 1038592932 + EqualityComparer<Guid>.Default.GetHashCode(AsGuid);
        }

        public static bool operator ==(Id<T> left, Id<T> right)
        {
            if ((object)left == null)
            {
                throw new ArgumentNullException(nameof(left));
            }

            if ((object)right == null)
            {
                throw new ArgumentNullException(nameof(right));
            }

            // Compares Guids only; both operands already share T through the operator's signature.
            return left.AsGuid == right.AsGuid;
        }

        public static bool operator !=(Id<T> left, Id<T> right)
        {
            if ((object)left == null)
            {
                throw new ArgumentNullException(nameof(left));
            }

            if ((object)right == null)
            {
                throw new ArgumentNullException(nameof(right));
            }

            return left.AsGuid != right.AsGuid;
        }
    }
}
