/*
 * Builds UserSettings fluently: each With method stores one value and returns this, and Build
 * passes the eight stored values to the UserSettings constructor. The result is what
 * UserBuilder.WithSettings takes.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Evolution;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.UnitOfMeasure;
using System;
using System.Globalization;


namespace AlviVel.Common.DataGeneration.Builders.Domain
{
    public class UserSettingsBuilder : IBuilder<UserSettings>
    {
        private Guid _id;
        private ITraceableTimestamp _created;
        private ITraceableTimestamp _modified;
        /// <summary>
        /// The builder does not link _userId to any User; unset, it stays Guid.Empty.
        /// </summary>
        private Guid _userId;
        /// <summary>
        /// CultureInfo is a reference type, so if it is not set it is passed to the constructor as
        /// null.
        /// </summary>
        private CultureInfo _cultureInfo;
        private WeightUnit _preferredWeightUnit;
        private DistanceUnit _preferredDistanceUnit;
        /// <summary>
        /// If it is not set, the flag stays false.
        /// </summary>
        private bool _doNotNudge;

        public UserSettingsBuilder WithId(Guid id)
        {
            _id = id;
            return this;
        }

        public UserSettingsBuilder WithCreated(ITraceableTimestamp created)
        {
            _created = created;
            return this;
        }

        public UserSettingsBuilder WithModified(ITraceableTimestamp modified)
        {
            _modified = modified;
            return this;
        }

        public UserSettingsBuilder WithUserId(Guid userId)
        {
            _userId = userId;
            return this;
        }

        public UserSettingsBuilder WithCultureInfo(CultureInfo cultureInfo)
        {
            _cultureInfo = cultureInfo;
            return this;
        }

        public UserSettingsBuilder WithPreferredWeightUnit(WeightUnit preferredWeightUnit)
        {
            _preferredWeightUnit = preferredWeightUnit;
            return this;
        }

        public UserSettingsBuilder WithPreferredDistanceUnit(DistanceUnit preferredDistanceUnit)
        {
            _preferredDistanceUnit = preferredDistanceUnit;
            return this;
        }

        public UserSettingsBuilder WithDoNotNudge(bool doNotNudge)
        {
            _doNotNudge = doNotNudge;
            return this;
        }

        /// <summary>
        /// Every call creates a new UserSettings from the current fields, in the constructor's
        /// positional order.
        /// </summary>
        public UserSettings Build()
            => new UserSettings(_id, _created, _modified, _userId, _cultureInfo, _preferredWeightUnit,
                _preferredDistanceUnit, _doNotNudge);
    }
}
