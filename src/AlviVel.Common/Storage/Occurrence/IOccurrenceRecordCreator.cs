/*
 * Creates occurrence records for a parent given by a typed Id, with an optional user Guid. An
 * expression tree over the parent selects the property. One method records a single timed
 * occurrence, and the other records one time with a sequence of values for a series property.
 */
using AlviVel.Common.Identification;
using AlviVel.Common.Time;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace AlviVel.Common.Storage.Occurrence
{
    public interface IOccurrenceRecordCreator
    {
        Task CreateOccurrenceRecord<TParent, TValue>(
            Guid? userId, Id<TParent> parentId,
            Expression<Func<TParent, TValue>> property,
            Support.IOccurrence<TValue> occurrence);

        Task CreateListOccurrenceRecord<TParent, TSeries, TValue>(
            Guid? userId, Id<TParent> parentId,
            Expression<Func<TParent, TSeries>> property,
            UtcTime time, IEnumerable<TValue> values);
    }
}
