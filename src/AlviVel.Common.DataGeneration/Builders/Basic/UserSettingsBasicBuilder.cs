/*
 * Assembles a UserSettingsBasic that holds a culture, preferred weight and distance units, a nudge
 * flag, an id and timestamps. Each With call stores one value and returns the same builder, and
 * Build copies the current values into a new object.
 */
namespace AlviVel.Common.DataGeneration.Builders.Basic
{
    using AlviVel.Common.Basic;
    using AlviVel.Common.UnitOfMeasure;
    using AlviVel.Common.Evolution;

    using System;
    using System.Globalization;

    public class UserSettingsBasicBuilder
        : IBuilder<UserSettingsBasic>
    {
        /// <summary>
        /// The culture stays null if WithCulture is never called, and Build passes that null on.
        /// The two unit fields start at the default value of their types.
        /// </summary>
        private CultureInfo _culture;
        private WeightUnit _preferredWeightUnit;
        private DistanceUnit _preferredDistanceUnit;
        /// <summary>
        /// DoNotNudge stays false unless WithDoNotNudge is called with true.
        /// </summary>
        private bool _doNotNudge = default;
        private Guid _id = default;
        private Interfaces.Timestamp.ITraceableTimestamp _created = default;
        private Interfaces.Timestamp.ITraceableTimestamp _modified = default;


        public UserSettingsBasicBuilder WithCulture(CultureInfo culture)
        {
            _culture = culture;
            return this;
        }

        public UserSettingsBasicBuilder WithPreferredWeightUnit(WeightUnit preferredWeightUnit)
        {
            _preferredWeightUnit = preferredWeightUnit;
            return this;
        }

        public UserSettingsBasicBuilder WithPreferredDistanceUnit(DistanceUnit preferredDistanceUnit)
        {
            _preferredDistanceUnit = preferredDistanceUnit;
            return this;
        }

        public UserSettingsBasicBuilder WithDoNotNudge(bool doNotNudge)
        {
            _doNotNudge = doNotNudge;
            return this;
        }

        public UserSettingsBasicBuilder WithId(Guid id)
        {
            _id = id;
            return this;
        }

        public UserSettingsBasicBuilder WithCreated(Interfaces.Timestamp.ITraceableTimestamp created)
        {
            _created = created;
            return this;
        }

        public UserSettingsBasicBuilder WithModified(Interfaces.Timestamp.ITraceableTimestamp modified)
        {
            _modified = modified;
            return this;
        }

        /// <summary>
        /// Calling Build twice with only a WithCulture change in between, for example from one
        /// CultureInfo to another, gives two objects that differ only in Culture. Every other
        /// property carries the same stored value.
        /// </summary>
        public UserSettingsBasic Build()
        {
            return new UserSettingsBasic
            {
                Culture = _culture,
                PreferredWeightUnit = _preferredWeightUnit,
                PreferredDistanceUnit = _preferredDistanceUnit,
                DoNotNudge = _doNotNudge,
                Id = _id,
                Created = _created,
                Modified = _modified
            };
        }
    }
}
