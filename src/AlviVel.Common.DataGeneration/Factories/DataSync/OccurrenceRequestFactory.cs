/*
 * Supplies a default OccurrenceRangeRequest for tests, asking for one property's occurrences over
 * a time window.
 */
using System;
using AlviVel.Common.DataGeneration.Factories.Support;
using AlviVel.Common.DataGeneration.Factories.Time;
using AlviVel.Common.DataGeneration.Factories.Domain;
using AlviVel.Common.DataSync;
using AlviVel.Common.Domain;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Support.Ranges;

namespace AlviVel.Common.DataGeneration.Factories.DataSync
{
    using DataGeneration.Factories.Serialisation;
    using AlviVel.Common.DataSync.Requests;
    
    public class OccurrenceRequestFactory
    {
        /// <summary>
        /// The string TypeQualifier matches the string TestProperty named by TestClassTestProperty.
        /// A new Guid is drawn on each read, and the range runs from UtcTimeFactory.AnHourAgo to
        /// Now, each read separately.
        /// </summary>
        public static OccurrenceRangeRequest Default => new OccurrenceRangeRequest(
            TypeQualifierFactory.TestClass,
            new TypeQualifier(typeof(string)), 
            PropertyNameFactory.TestClassTestProperty, 
            System.Guid.NewGuid(),
            new UtcTimeRange(UtcTimeFactory.AnHourAgo, UtcTimeFactory.Now));
    }
}
