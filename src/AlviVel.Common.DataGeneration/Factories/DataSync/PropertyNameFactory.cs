/*
 * Supplies PropertyName values for tests, each choosing a property through a lambda over its
 * owning type. Some name both the owner and the value type, others only the owner. A private
 * nested class gives the request fixtures a simple string property to point at.
 */
using System;
using AlviVel.Common.Basic;
using AlviVel.Common.DataGeneration.Factories.Support;
using AlviVel.Common.DataSync;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Common.DataGeneration.Factories.DataSync
{
    public static class PropertyNameFactory
    {
        #region PropertyNames

        /// <summary>
        /// Points at the string property of the private test class below, which matches the string
        /// TypeQualifier used by OccurrenceRequestFactory.
        /// </summary>
        public static PropertyName TestClassTestProperty => PropertyName.Create<PropertyNameTestClass, string>(propertyNameTestClass => propertyNameTestClass.TestProperty);
        
        /// <summary>
        /// CreateOccurrenceRecordFactory uses this for every record in a generated weight series.
        /// </summary>
        public static PropertyName DogBasicWeight => PropertyName.Create<DogBasic, Weight>(basic => basic.Weight);

        public static PropertyName DogWeight => PropertyName.Create<Dog>(d => d.Weight);
        
        public static PropertyName MembershipNextPayment => PropertyName.Create<WebMembership>(p => p.NextPaymentDue);

        public static PropertyName MembershipDisabledMode => PropertyName.Create<WebMembership>(p => p.DisabledMode);
        
        public static PropertyName AffiliationsInsurer => PropertyName.Create<Affiliations>(a => a.Insurance);
        
        #endregion

        /// <summary>
        /// Only TestProperty can be set. Id, Modified and Created are get-only with no initializer
        /// or constructor, so they always hold their type defaults.
        /// </summary>
        private class PropertyNameTestClass : ISyncable
        {
            public string TestProperty { get; set; }
            public Guid Id { get; }
            public Interfaces.Timestamp.ITraceableTimestamp Modified { get; }
            public Interfaces.Timestamp.ITraceableTimestamp Created { get; }
        }
    }
}
