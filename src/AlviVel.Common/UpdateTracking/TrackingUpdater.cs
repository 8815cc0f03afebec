/*
 * Writes a new value into a property of an IIdentifiable parent through reflection and reports the
 * change as an Update with one PropertyUpdate. The change is stamped with the time from ITimeNow.
 * One overload assigns the value directly. The other treats the property as a time series: it
 * appends the occurrence to the current series, or starts a one-item series, and assigns a newly
 * built series object. In both overloads the parent is changed first, and the returned Update
 * describes that change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using AlviVel.Common.Collections;
using AlviVel.Common.DataSync;
using AlviVel.Common.Extensions;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Support;
using AlviVel.Common.Time;

namespace AlviVel.Common.UpdateTracking
{
    public class TrackingUpdater
    {
        private readonly ILogger _logger;
        private readonly ITimeNow _timeNow;

        public TrackingUpdater(ILogger logger, ITimeNow timeNow)
        {
            _logger = logger;
            _timeNow = timeNow;
        }

        /// <summary>
        /// The expression must be a direct property access such as p =&gt; p.Weight. Any other body
        /// makes the casts in GetPropertyInfo throw before anything is written.
        /// </summary>
        public Update<TParnet> Update<TParnet, TProperty>(TParnet parent,
            Expression<Func<TParnet, TProperty>> propertyNameExpression, TProperty value)
            where TParnet : IIdentifiable
        {
            var (propertyInfo, propertyName) = this.GetPropertyInfo(propertyNameExpression);
            SetValue(propertyInfo, parent, value);

            return InnerUpdate(parent, propertyName, this.PrepareOccurrence(value!));
        }

        public Update<TParent> Update<TParent, TProperty, TSeries>(TParent parent,
            Expression<Func<TParent, TSeries>> propertyNameExpression, TProperty value)
            where TParent : IIdentifiable where TSeries : TimeSeries<TProperty, Occurrence<TProperty>>
        {
            // This check runs before the parent is touched, so an unsuitable TSeries throws
            // without any change. Activator.CreateInstance below depends on the single-argument
            // constructor that this confirms.
            if (!TimeSeriesHasRequiredConstructor<TSeries, TProperty>())
            {
                throw new InvalidOperationException("TSeries does not have a valid ctor. Must be IEnumerable");
            }

            var (propertyInfo, propertyName) = this.GetPropertyInfo(propertyNameExpression);
            var fetchesValueFromParent = (TSeries) propertyInfo.GetValue(parent);

            // A single occurrence and timestamp are shared by the series entry and the returned
            // update, so both record the same time.
            var occurrenceObject = this.PrepareOccurrence(value!);

            object valueToUpdate;

            if (fetchesValueFromParent != null)
            {
                var updatedSeries = fetchesValueFromParent.AddEntry(occurrenceObject.CastValue<TProperty>());
                // A new TSeries is built from the extended entries instead of changing the old one
                // in place.
                valueToUpdate = Activator.CreateInstance(typeof(TSeries), updatedSeries)!;
            }
            else
            {
                // If the property is still null, the series starts with just this occurrence.
                var initialTimeSeries = occurrenceObject.CastValue<TProperty>().ToSingleItemEnumerable();
                valueToUpdate = Activator.CreateInstance(typeof(TSeries), initialTimeSeries)!;
            }

            SetValue(propertyInfo, parent, valueToUpdate);

            // The update carries only the new occurrence, not the whole series.
            return InnerUpdate(parent, propertyName, occurrenceObject);
        }

        /// <summary>
        /// All timestamps come from the injected clock in UTC, so the time can be controlled from
        /// outside.
        /// </summary>
        private Occurrence<object> PrepareOccurrence(object obj)
        {
            return new Occurrence<object>(_timeNow.UtcNow, obj);
        }

        private static Update<TParent> InnerUpdate<TParent>(TParent parent,
            PropertyName propertyName, Occurrence<object> value)
            where TParent : IIdentifiable
        {
            var update = new PropertyUpdate(propertyName, value);
            // A one-element array, so Update's non-empty list always gets exactly this entry.
            return new Update<TParent>(parent, new[] { update });
        }

        private (PropertyInfo propertyInfo, PropertyName propertyName) GetPropertyInfo<T1, T2>(
            Expression<Func<T1, T2>> propertyNameExpression)
        {
            // A lambda whose body is not a MemberExpression throws InvalidCastException. So does a
            // member that is a field rather than a property.
            return ((PropertyInfo) ((MemberExpression) propertyNameExpression.Body).Member,
                PropertyName.Create(propertyNameExpression));
        }

        /// <summary>
        /// The field lookups use typeof(TParent), the compile-time type. The last fallback uses
        /// Single, which throws InvalidOperationException unless exactly one private instance field
        /// has the property's type.
        /// </summary>
        private static void SetValue<TParent, T>(PropertyInfo property, TParent parent, T value)
        {
            // Auto-properties declared on TParent itself have this backing field; otherwise the
            // property's setter is used, or else the one private field of the property's type.
            var field = typeof(TParent).GetField("<" + property.Name + ">k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance);
            // For a property named Weight, the field searched for is "<Weight>k__BackingField".
            // Writing that field first lets get-only auto-properties be set.
            if (field != null) field.SetValue(parent, value);
            else if (property.CanWrite) property.SetValue(parent, value);
            else typeof(TParent).GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Single(f => f.FieldType == property.PropertyType).SetValue(parent, value);
        }

        /// <summary>
        /// Only public instance constructors count, because GetConstructors returns those by
        /// default.
        /// </summary>
        private static bool TimeSeriesHasRequiredConstructor<TSeries, T>()
        {
            bool Predicate(ConstructorInfo c)
            {
                var parameterInfos = c.GetParameters();

                // A constructor with any extra parameter, even an optional one, does not qualify.
                if (parameterInfos.Length != 1)
                {
                    return false;
                }

                // The parameter type must match exactly, so a constructor taking
                // List<Occurrence<T>> is rejected.
                return parameterInfos.Single().ParameterType == typeof(IEnumerable<Occurrence<T>>);
            }

            return typeof(TSeries).GetConstructors().Any(Predicate);
        }
    }
}
