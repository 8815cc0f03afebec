/*
 * Turns typed occurrence values into records over object and hands each to the storage service,
 * one at a time. The parent type, the property picked by an expression and the parent's id
 * together name what a value belongs to. A missing user id is stored as Guid.Empty. A list of
 * values becomes one record per element, each at its own time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using AlviVel.Common.DataSync;
using AlviVel.Common.DataSync.Records;
using AlviVel.Common.Extensions;
using AlviVel.Common.Identification;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Support;
using AlviVel.Common.Time;

namespace AlviVel.Common.Storage.Occurrence
{
    public class OccurrenceRecordCreator : IOccurrenceRecordCreator
    {
        private readonly IOccurrenceRecordStorageService _occurrenceRecordStorageService;

        public OccurrenceRecordCreator(IOccurrenceRecordStorageService occurrenceRecordStorageService)
        {
            if (occurrenceRecordStorageService == null)
            {
                throw new ArgumentNullException(nameof(occurrenceRecordStorageService));
            }

            _occurrenceRecordStorageService = occurrenceRecordStorageService;
        }

        /// <inheritdoc/>
        public async Task CreateOccurrenceRecord<TParent, TValue>(
            Guid? userId,
            Id<TParent> parentId,
            Expression<Func<TParent, TValue>> property,
            IOccurrence<TValue> occurrence)
        {
            if (parentId == null)
            {
                throw new ArgumentNullException(nameof(parentId));
            }

            if (property == null)
            {
                throw new ArgumentNullException(nameof(property));
            }

            if (occurrence == null)
            {
                throw new ArgumentNullException(nameof(occurrence));
            }

            // GetValueOrDefault turns a null user id into Guid.Empty, and the typed occurrence is
            // converted to an object occurrence so one storage service can take values of any
            // type.
            var occurrenceRecord = new OccurrenceCreationRecord<object>(
                userId.GetValueOrDefault(),
                parentId.AsGuid,
                new TypeQualifier(typeof(TParent)),
                PropertyName.Create(property),
                occurrence.ToOccurrenceObject());

            await _occurrenceRecordStorageService.Store(occurrenceRecord);
        }

        /// <inheritdoc/>
        public async Task CreateListOccurrenceRecord<TParent, TSeries, TValue>(
            Guid? userId,
            Id<TParent> parentId,
            Expression<Func<TParent, TSeries>> property,
            UtcTime time,
            IEnumerable<TValue> values)
        {
            if (parentId == null)
            {
                throw new ArgumentNullException(nameof(parentId));
            }

            if (property == null)
            {
                throw new ArgumentNullException(nameof(property));
            }

            if (time == null)
            {
                throw new ArgumentNullException(nameof(time));
            }

            if (values == null)
            {
                throw new ArgumentNullException(nameof(values));
            }

            // Computed once outside the projection, so every element's record shares the same user
            // id, type qualifier and property name.
            var userIdOrEmpty = userId.GetValueOrDefault();
            var typeQualifier = new TypeQualifier(typeof(TParent));
            var propertyName = PropertyName.Create(property);

            // Each element's time is offset by its index in milliseconds, so three values at time
            // T become T, T+1ms and T+2ms. This keeps their exact-match keys distinct, where equal
            // times would give every element the same key in the storage service's history check.
            var occurrenceRecords = values.Select((value, index) =>
                new OccurrenceCreationRecord<object>(
                    userIdOrEmpty,
                    parentId.AsGuid,
                    typeQualifier,
                    propertyName,
                    new Occurrence<object>(time.AddMilliseconds(index), value)));

            // Select is lazy, so each record is built as the loop reaches it. Stores run one after
            // another, so an exception leaves earlier elements stored and later ones not, and an
            // empty sequence stores nothing.
            foreach (var occurrenceRecord in occurrenceRecords)
            {
                await _occurrenceRecordStorageService.Store(occurrenceRecord);
            }
        }
    }
}
