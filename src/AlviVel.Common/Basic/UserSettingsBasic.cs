/*
 * Serializable holder of a user's culture, preferred weight and distance units and a no-nudge
 * flag. Serialization runs through GetObjectData, which writes each value under a string key and
 * then adds the base class data. The private constructor reads the same keys back after the base
 * constructor has run.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using AlviVel.Common.Basic;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Common.Basic
{
    [Serializable]
    [TypeQualifierAlias("UserSettingsBasic")]
    public class UserSettingsBasic : BasicObject
    {
        public UserSettingsBasic() { }

        /// <summary>
        /// The ISerializable pattern calls this constructor during deserialization. Because it
        /// assigns through the properties, a stored null culture or unit throws
        /// ArgumentNullException.
        /// </summary>
        private UserSettingsBasic(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Keys must match those written in GetObjectData exactly; renaming one on only one
            // side breaks reading.
            Culture = info.GetValue<CultureInfo>("Culture");
            PreferredWeightUnit = info.GetValue<WeightUnit>("PreferredWeightUnit");
            PreferredDistanceUnit = info.GetValue<DistanceUnit>("PreferredDistanceUnit");
            DoNotNudge = info.GetValue<bool>("DoNotNudge");
        }

        /// <summary>
        /// Null after the parameterless constructor until set; only the setter rejects null.
        /// </summary>
        private CultureInfo _culture;
        public CultureInfo Culture
        {
            get => _culture;
            set => _culture = value ?? throw new ArgumentNullException(nameof(value));
        }

        private WeightUnit _preferredWeightUnit;
        public WeightUnit PreferredWeightUnit
        {
            get => _preferredWeightUnit;
            set => _preferredWeightUnit = value ?? throw new ArgumentNullException(nameof(value));
        }

        private DistanceUnit _preferredDistanceUnit;
        public DistanceUnit PreferredDistanceUnit
        {
            get => _preferredDistanceUnit;
            set => _preferredDistanceUnit = value ?? throw new ArgumentNullException(nameof(value));
        }

        public bool DoNotNudge { get; set; }

        /// <summary>
        /// Sealed, so subclasses cannot change which keys are written; base data is added after
        /// this class's four values.
        /// </summary>
        public sealed override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException(nameof(info));
            info.AddValue("Culture", Culture);
            info.AddValue("PreferredWeightUnit", PreferredWeightUnit);
            info.AddValue("PreferredDistanceUnit", PreferredDistanceUnit);
            info.AddValue("DoNotNudge", DoNotNudge);
            base.GetObjectData(info, context);
        }
    }
}
