/*
 * Holds the per-dog settings: time zone, optional overrides for stride length and activity goal,
 * and the weight unit. Each value uses the set-before-read guard and is round-tripped through
 * ISerializable under its property name.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;
using AlviVel.Maybe.Serialization;

namespace AlviVel.Common.Basic
{
    [Serializable]
    [TypeQualifierAlias("DogSettingsBasic")]
    public class DogSettingsBasic : BasicObject
    {
        TimeZoneName timeZoneName;
        /// <summary>
        /// Maybe fields let an override be absent without null, while a null field still means
        /// "never assigned".
        /// </summary>
        Maybe<double> overriddenStrideLengthInMetres;
        Maybe<int> overriddenActivityGoalInMinutes;
        WeightUnit weightUnit;

        public DogSettingsBasic()
        { }

        /// <summary>
        /// Private constructor used by the formatter; it runs the base constructor first, then each
        /// value passes through its guarded setter.
        /// </summary>
        DogSettingsBasic(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            TimeZoneName = info.GetValue<TimeZoneName>(nameof(TimeZoneName));
            OverriddenStrideLengthInMetres = info.GetValue<Maybe<double>>(nameof(OverriddenStrideLengthInMetres));
            OverriddenActivityGoalInMinutes = info.GetValue<Maybe<int>>(nameof(OverriddenActivityGoalInMinutes));
            WeightUnit = info.GetValue<WeightUnit>(nameof(WeightUnit));
        }

        public virtual TimeZoneName TimeZoneName
        {
            get => timeZoneName ?? throw new InvalidOperationException($"{nameof(TimeZoneName)} has not been set.");
            // Same rule as the block-bodied setters elsewhere: the null-coalescing throw refuses
            // null before anything is stored.
            set => timeZoneName = value ?? throw new ArgumentNullException(nameof(value));
        }

        public virtual Maybe<double> OverriddenStrideLengthInMetres
        {
            get => overriddenStrideLengthInMetres ?? throw new InvalidOperationException($"{nameof(OverriddenStrideLengthInMetres)} has not been set.");
            // The contents of the Maybe, such as a zero or negative length, are not checked; only
            // a null wrapper is refused.
            set => overriddenStrideLengthInMetres = value ?? throw new ArgumentNullException(nameof(value));
        }

        public virtual Maybe<int> OverriddenActivityGoalInMinutes
        {
            get => overriddenActivityGoalInMinutes ?? throw new InvalidOperationException($"{nameof(OverriddenActivityGoalInMinutes)} has not been set.");
            set => overriddenActivityGoalInMinutes = value ?? throw new ArgumentNullException(nameof(value));
        }

        public virtual WeightUnit WeightUnit
        {
            get => weightUnit ?? throw new InvalidOperationException($"{nameof(WeightUnit)} has not been set.");
            set => weightUnit = value ?? throw new ArgumentNullException(nameof(value));
        }

        /// <summary>
        /// Reading each getter means serialising an instance with any of the four values still
        /// unset throws InvalidOperationException.
        /// </summary>
        public sealed override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));
            info.AddValue(nameof(TimeZoneName), TimeZoneName);
            info.AddValue(nameof(OverriddenStrideLengthInMetres), OverriddenStrideLengthInMetres);
            info.AddValue(nameof(OverriddenActivityGoalInMinutes), OverriddenActivityGoalInMinutes);
            info.AddValue(nameof(WeightUnit), WeightUnit);

            // Base values share the same SerializationInfo as the four keys written above.
            base.GetObjectData(info, context);
        }
    }
}
