/*
 * Maps each of four synchronised value types to the SyncRequest that says where values of that
 * type live. Each request pairs the value's TypeQualifier with the container type's TypeQualifier
 * and the container property that holds it, built from a lambda through PropertyName.Create. For
 * example, a Weight is found on Dog.Weight, and a Fetch on Fetches.All.
 */
using System;
using System.Collections.Generic;
using AlviVel.Common.DataSync;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Fetching;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.DistanceCalculation;
using AlviVel.Common.Serialisation;
using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Sdk.Parts
{
    public static class DataSyncInterests
    {
        /// <summary>
        /// Because this is an expression-bodied property, every read builds and returns a fresh
        /// dictionary. Changes a caller makes to one copy are not seen by other callers, and two
        /// reads never return the same instance. Each key repeats the type in its request's first
        /// TypeQualifier.
        /// </summary>
        public static Dictionary<Type, SyncRequest> TypeToSyncRequestDictionary =>
            new Dictionary<Type, SyncRequest>
            {
                {
                    typeof (Weight),
                    new SyncRequest(new TypeQualifier(typeof (Weight)), new TypeQualifier(typeof (Dog)),
                        PropertyName.Create<Dog>(d => d.Weight))
                },
                {
                    typeof (Affiliation),
                    new SyncRequest(new TypeQualifier(typeof (Affiliation)), new TypeQualifier(typeof (Affiliations)),
                        PropertyName.Create<Affiliations>(a => a.All))
                },
                {
                    typeof (Fetch),
                    new SyncRequest(new TypeQualifier(typeof (Fetch)), new TypeQualifier(typeof (Fetches)),
                        PropertyName.Create<Fetches>(f => f.All))
                },
                {
                    typeof (DistanceAdjustment),
                    new SyncRequest(new TypeQualifier(typeof (DistanceAdjustment)),
                        new TypeQualifier(typeof (DogDistanceAdjustments)),
                        PropertyName.Create<DogDistanceAdjustments>(d => d.DistanceAdjustments))
                }
            };
    }
}
