/*
 * Base for mutators that update a syncable object from its stored occurrences. Subclasses
 * implement Mutate and call GetOccurrences. GetOccurrences builds a table query from TableName,
 * the object's Id and PropertyName, runs it against the occurrence repository and casts each
 * stored value to T.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.DataSync;
using AlviVel.Common.DataSync.Storage;
using AlviVel.Common.Extensions;
using AlviVel.Common.Storage;
using AlviVel.Common.Storage.Table;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Naming;

namespace AlviVel.Common.Mutator
{
    public abstract class OccurrencesMutator<TSyncable> : IOccurrencesMutator<TSyncable> where TSyncable : class, ISyncable
    {
        protected readonly NonEmptyString TableName;
        protected readonly PropertyName PropertyName;
        protected readonly ITabularReadableRepository<IOccurrenceEntity, IOccurrence<object>> OccurrenceRepository;
        protected readonly Func<NonEmptyString, Guid, PropertyName, ITableQuery> QueryCreator;

        public abstract Task Mutate(TSyncable basic);

        protected OccurrencesMutator(
            NonEmptyString tableName,
            PropertyName propertyName,
            ITabularReadableRepository<IOccurrenceEntity, IOccurrence<object>> occurrenceRepository,
            Func<NonEmptyString, Guid, PropertyName, ITableQuery> queryCreator)
        {
            TableName = tableName;
            PropertyName = propertyName;
            OccurrenceRepository = occurrenceRepository;
            QueryCreator = queryCreator;
        }

        /// <summary>
        /// Takes the query factory as an argument instead of using the QueryCreator field, so the
        /// caller chooses which to pass. The cast sits in a deferred LINQ select, so CastValue runs
        /// only as the result is enumerated, once per enumeration.
        /// </summary>
        protected virtual async Task<IEnumerable<IOccurrence<T>>> GetOccurrences<T>(
            TSyncable initial, Func<NonEmptyString, Guid, PropertyName, ITableQuery> queryCreator)
        {
            var query = queryCreator(TableName, initial.Id, PropertyName);
            return from o in await OccurrenceRepository.Where(query) select o.CastValue<T>();
        }
    }
}
