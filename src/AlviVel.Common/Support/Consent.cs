/*
 * Records whether consent was given and the instant it was recorded, as an immutable value;
 * equality and hashing both use the flag and the instant, so equal records hash alike.
 */
using System;
using System.Collections.Generic;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Time;

namespace AlviVel.Common.Support
{
    [TypeQualifierAlias(nameof(Consent))]
    public class Consent : IEquatable<Consent>
    {
        /// <summary>
        /// This initial value is always replaced by the constructor, which refuses null.
        /// </summary>
        private readonly UtcTime at = UtcTime.Undefined;

        public Consent(UtcTime at, bool given)
        {
            this.at = at ?? throw new ArgumentNullException(nameof(at));
            Given = given;
        }

        public bool Given { get; }

        public UtcTime At => at;

        public override bool Equals(object obj)
        {
            // Passing null throws rather than returning false, while an object of another type
            // becomes null through as and compares unequal.
            if (obj == null) { throw new ArgumentNullException(nameof(obj)); }

            return Equals(obj as Consent);
        }

        public bool Equals(Consent other)
        {
            if (ReferenceEquals(other, this)) { return true; }

            if (other is null) { return false; }

            // Consent records are equal only when both the flag and the instant match.
            return other != null && Given == other.Given && EqualityComparer<UtcTime>.Default.Equals(At, other.At);
        }

        public override int GetHashCode()
        {
            var hashCode = -1097526994;
            // The seed is multiplied before each field is added, so the flag and the instant land
            // in different positions of the combined hash.
            hashCode = ((hashCode * -1521134295) + Given.GetHashCode()) * -1521134295 + EqualityComparer<UtcTime>.Default.GetHashCode(At);
            return hashCode;
        }
    }
}
