/*
 * Builds DogSettings fluently: each With method stores one value and returns this, and Build
 * passes the seven stored values to the DogSettings constructor; the result is what
 * DogBuilder.WithSettings takes.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Evolution;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;
using System;


namespace AlviVel.Common.DataGeneration.Builders.Domain
{
    public class DogSettingsBuilder : IBuilder<DogSettings>
    {
        private Guid _id;
        private ITraceableTimestamp _created;
        private ITraceableTimestamp _modified;
        private TimeZoneName _timeZoneName;
        /// <summary>
        /// The builder accepts any double or int here, zero and negatives included; any range check
        /// is left to the DogSettings constructor.
        /// </summary>
        private Maybe<double> _overriddenStrideLengthInMetres;
        private Maybe<int> _overriddenActivityGoalInMinutes;
        private WeightUnit _weightUnit;

        public DogSettingsBuilder WithId(Guid id)
        {
            _id = id;
            return this;
        }

        public DogSettingsBuilder WithCreated(ITraceableTimestamp created)
        {
            _created = created;
            return this;
        }

        public DogSettingsBuilder WithModified(ITraceableTimestamp modified)
        {
            _modified = modified;
            return this;
        }

        public DogSettingsBuilder WithTimeZoneName(TimeZoneName timeZoneName)
        {
            _timeZoneName = timeZoneName;
            return this;
        }

        public DogSettingsBuilder WithOverriddenStrideLengthInMetres(Maybe<double> overriddenStrideLengthInMetres)
        {
            _overriddenStrideLengthInMetres = overriddenStrideLengthInMetres;
            return this;
        }

        public DogSettingsBuilder WithOverriddenActivityGoalInMinutes(Maybe<int> overriddenActivityGoalInMinutes)
        {
            _overriddenActivityGoalInMinutes = overriddenActivityGoalInMinutes;
            return this;
        }

        public DogSettingsBuilder WithWeightUnit(WeightUnit weightUnit)
        {
            _weightUnit = weightUnit;
            return this;
        }

        /// <summary>
        /// A new object is made on every call. Swapping the double and int overrides would not
        /// compile, but swapping _created and _modified would, so keep this order aligned with the
        /// constructor.
        /// </summary>
        public DogSettings Build()
            => new DogSettings(_id, _created, _modified, _timeZoneName, _overriddenStrideLengthInMetres,
                _overriddenActivityGoalInMinutes, _weightUnit);
    }
}
