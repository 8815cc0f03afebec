/*
 * Builds OccurrenceCreationRecord test values, each pairing a user, a syncable parent, the name of
 * one of the parent's properties and an occurrence of that property's value. The single-record
 * getters all start from a new nested OccurrenceRecordFactoryTestClass and take the property name
 * from a lambda over it. They stamp the occurrence with the parent's own Modified time, so the
 * record and its parent agree on when the value was set. The series method instead takes its user,
 * parent and value from the caller, and spaces the occurrence times evenly from a start time.
 */
using System.Collections.Generic;
using AlviVel.Common.DataGeneration.Factories.Domain;
using AlviVel.Common.DataGeneration.Factories.Support;
using AlviVel.Common.DataGeneration.Factories.Timestamp;
using AlviVel.Common.DataSync;
using AlviVel.Common.DataSync.Records;
using AlviVel.Common.Domain;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;

namespace AlviVel.Common.DataGeneration.Factories.DataSync
{
    public static class CreateOccurrenceRecordFactory
    {
        #region Single Records
        
        /// <summary>
        /// Every read makes a new test class, so each record has its own parent Id and timestamps.
        /// The value is the class default of ten kilos.
        /// </summary>
        public static OccurrenceRecord<Weight> WeightNow
        {
            get
            {
                var testClass = new OccurrenceRecordFactoryTestClass();
                var propertyName = PropertyName.Create<OccurrenceRecordFactoryTestClass, Weight>(c => c.Weight);
                // Reading testClass.Modified.At ties the occurrence time to the parent's Modified
                // stamp instead of a separate read of the clock.
                Occurrence<Weight> occurrence = new Occurrence<Weight>(testClass.Modified.At, testClass.Weight);
                
                return new OccurrenceCreationRecord<Weight>(UserFactory.Default, testClass, propertyName, occurrence);
            }
        }

        /// <summary>
        /// Same as WeightNow, but for the optional property, which holds ten kilos as a present
        /// Maybe.
        /// </summary>
        public static OccurrenceRecord<Maybe<Weight>> MaybeWeightNow
        {
            get
            {
                var testClass = new OccurrenceRecordFactoryTestClass();
                var propertyName = PropertyName.Create<OccurrenceRecordFactoryTestClass, Maybe<Weight>>(c => c.MaybeWeight);
                Occurrence<Maybe<Weight>> occurrence = new Occurrence<Maybe<Weight>>(
                    testClass.Modified.At, 
                    testClass.MaybeWeight);
                
                return new OccurrenceCreationRecord<Maybe<Weight>>(UserFactory.Default, testClass, propertyName, occurrence);
            }
        }

        public static OccurrenceRecord<Maybe<Weight>> MaybeNothingWeightNow
        {
            get
            {
                // The initializer sets MaybeWeight to Nothing before the occurrence reads it, so
                // the record carries an absent value. Building the occurrence before the override
                // would capture the default ten kilos instead.
                var testClass = new OccurrenceRecordFactoryTestClass {MaybeWeight = Maybe<Weight>.Nothing};
                var propertyName = PropertyName.Create<OccurrenceRecordFactoryTestClass, Maybe<Weight>>(c => c.MaybeWeight);
                Occurrence<Maybe<Weight>> occurrence = new Occurrence<Maybe<Weight>>(
                    testClass.Modified.At, 
                    testClass.MaybeWeight);
                
                return new OccurrenceCreationRecord<Maybe<Weight>>(UserFactory.Default, testClass, propertyName, occurrence);
            }
        }

        /// <summary>
        /// Records the plain string property with its default text. NonEmptyStringNow below does
        /// the same for the NonEmptyString property.
        /// </summary>
        public static OccurrenceRecord<string> StringNow
        {
            get
            {
                var testClass = new OccurrenceRecordFactoryTestClass();
                var propertyName = PropertyName.Create<OccurrenceRecordFactoryTestClass, string>(c => c.TestString);
                Occurrence<string> occurrence = new Occurrence<string>(testClass.Modified.At, testClass.TestString);
                
                return new OccurrenceCreationRecord<string>(UserFactory.Default, testClass, propertyName, occurrence);
            }
        }

        public static OccurrenceRecord<NonEmptyString> NonEmptyStringNow
        {
            get
            {
                var testClass = new OccurrenceRecordFactoryTestClass();
                var propertyName = PropertyName.Create<OccurrenceRecordFactoryTestClass, NonEmptyString>(c => c.TestNonEmptyString);
                Occurrence<NonEmptyString> occurrence = new Occurrence<NonEmptyString>(
                    testClass.Modified.At, 
                    testClass.TestNonEmptyString);
                
                return new OccurrenceCreationRecord<NonEmptyString>(UserFactory.Default, testClass, propertyName, occurrence);
            }
        }

        /// <summary>
        /// Yields count records lazily; a count of zero or less yields none. Each record carries
        /// weight at its own time, startTime plus its index times interval; occ is not used.
        /// </summary>
        public static IEnumerable<OccurrenceRecord<Weight>> SeriesOfWeightOccurrenceRecords(
            int count, 
            Weight weight,
            UtcTime startTime,
            TimePeriod interval,
            User user,
            ISyncable parent,
            Occurrence<Weight> occ)
        {
            // Calling the iterator method only creates the sequence. No record is built and no
            // argument is used until the caller enumerates it, and each new enumeration rebuilds
            // the records.
            return GenerateWeightOccurrenceSeries(count, startTime, interval, user, parent, weight);
        }
        
        #endregion

        /// <summary>
        /// For example, count 3 with startTime 10:00 and a five-minute interval yields records at
        /// 10:00, 10:05 and 10:10. All three hold the same weight, user and parent.
        /// </summary>
        private static IEnumerable<OccurrenceRecord<Weight>> GenerateWeightOccurrenceSeries(
            int count,
            UtcTime startTime,
            TimePeriod interval,
            User user,
            ISyncable parent,
            Weight weight)
        {
            // Each pass works out the time startTime plus i intervals by repeated addition, so the
            // cost grows as count squared. For example, i = 3 adds the interval three times.
            for (int i = 0; i < count; i++)
            {
                // Starting again from startTime on every pass keeps index 0 at exactly startTime.
                // It also makes each time independent of the previous record's time.
                UtcTime time = startTime;
                for (int j = 0; j < i; j++)
                {
                    time = time.AddPeriod(interval);
                }
                
                // The property name is always DogBasicWeight, whatever type the parent actually
                // is.
                yield return new OccurrenceCreationRecord<Weight>(
                    user: user, 
                    parent: parent, 
                    PropertyNameFactory.DogBasicWeight,
                    new Occurrence<Weight>(time, weight));
            }
        }
        
        /// <summary>
        /// Nested ISyncable parent for the single records. Its property initializers supply the
        /// values those records capture, and a caller may override any of them with an object
        /// initializer, as MaybeNothingWeightNow does.
        /// </summary>
        [TypeQualifierAlias("OccurrenceRecordFactoryTestClass")]
        public class OccurrenceRecordFactoryTestClass : ISyncable
        {
            public Weight Weight { get; set; } = WeightFactory.TenKilos;

            public Maybe<Weight> MaybeWeight { get; set; } = WeightFactory.TenKilos.ToMaybe();
            
            public string TestString { get; set; } = "TestString";
            
            public NonEmptyString TestNonEmptyString { get; set; } = new NonEmptyString("Test");
            
            #region IdentifiableTraceable
            
            /// <summary>
            /// Id, Modified and Created are set by initializers on each construction. So every
            /// instance draws its own Guid, and each timestamp comes from its own ByAppAtNow read.
            /// </summary>
            public System.Guid Id { get; set; } = System.Guid.NewGuid();
            public Interfaces.Timestamp.ITraceableTimestamp Modified { get; set; } = TraceableTimestampFactory.ByAppAtNow;
            public Interfaces.Timestamp.ITraceableTimestamp Created { get; set; } = TraceableTimestampFactory.ByAppAtNow;
            
            #endregion
        }
    }
}
