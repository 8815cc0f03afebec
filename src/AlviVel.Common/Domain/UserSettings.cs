/*
 * Holds a user's culture, preferred weight and distance units and a do-not-nudge flag as a domain
 * object whose properties stay settable after construction. Equality and hashing combine the base
 * comparison with all four settings, so two objects are equal only when every setting also
 * matches.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using JetBrains.Annotations;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Common.Domain
{
    public class UserSettings : DomainObject, IEquatable<UserSettings>
    {
        /// <summary>
        /// Created once when the type initialises and shared by every caller that reads it.
        /// </summary>
        public static readonly CultureInfo FallbackCulture = new CultureInfo("en-GB");

        public UserSettings(Guid id, [NotNull] ITraceableTimestamp created, [NotNull] ITraceableTimestamp modified,
            Guid userId, [NotNull] CultureInfo cultureInfo, [NotNull] WeightUnit preferredWeightUnit,
            [NotNull] DistanceUnit preferredDistanceUnit, bool doNotNudge) :
            base(id, created, modified)
        {
            this.Culture = cultureInfo;
            this.PreferredWeightUnit = preferredWeightUnit;
            this.PreferredDistanceUnit = preferredDistanceUnit;
            this.DoNotNudge = doNotNudge;
        }

        /// <summary>
        /// These setters feed GetHashCode, so changing one while the object is a key in a
        /// dictionary or hash set leaves it filed under its old hash.
        /// </summary>
        public CultureInfo Culture { get; set; }
        public WeightUnit PreferredWeightUnit { get; set; }
        public DistanceUnit PreferredDistanceUnit { get; set; }
        public bool DoNotNudge { get; set; }


        /// <inheritdoc />
        public override bool Equals([NotNull] object obj)
        {
            if (obj == null) return false;
            return Equals(obj as UserSettings);
        }

        /// <inheritdoc />
        public bool Equals([NotNull] UserSettings other)
        {
            // A null argument is not equal, so Equals(object) returns false for null or for any
            // object that is not a UserSettings.
            if (other == null) return false;
            // Culture goes through the default comparer, which handles null on either side; the
            // two units use their == operator.
            return other != null &&
                   base.Equals(other) &&
                   EqualityComparer<CultureInfo>.Default.Equals(this.Culture, other.Culture) &&
                   this.PreferredWeightUnit == other.PreferredWeightUnit &&
                   this.PreferredDistanceUnit == other.PreferredDistanceUnit &&
                   this.DoNotNudge == other.DoNotNudge;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Folds the base hash and each compared setting into one value by repeated
            // multiply-and-add, so objects that are equal under Equals hash alike.
            var hashCode = 62809872;
            hashCode = hashCode * -1521134295 + base.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<CultureInfo>.Default.GetHashCode(this.Culture);
            hashCode = hashCode * -1521134295 + this.PreferredWeightUnit.GetHashCode();
            hashCode = hashCode * -1521134295 + this.PreferredDistanceUnit.GetHashCode();
            hashCode = hashCode * -1521134295 + this.DoNotNudge.GetHashCode();
            return hashCode;
        }
    }
}
