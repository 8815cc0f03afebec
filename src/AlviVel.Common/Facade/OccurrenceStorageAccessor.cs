/*
 * Reads the stored occurrences of one property of one entity from table storage and returns them
 * typed. GetOccurrence maps the domain type to a table name through the conditional selector, then
 * has the query generator build a property query for that table, partition key and property name.
 * It runs the query on the occurrence repository and projects each untyped value to the requested
 * occurrence type. The facades above call it with a dog's Id as the partition key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.DataSync;
using AlviVel.Common.Extensions;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Storage;
using AlviVel.Common.Storage.Table;
using AlviVel.Common.Support;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.DataSync.Storage;
using AlviVel.Common.Support.Naming;

namespace AlviVel.Common.Facade
{
    public class OccurrenceStorageAccessor
    {
        /// <summary>
        /// Occurrences come back with object values; they are typed only by the cast at the end of
        /// GetOccurrence.
        /// </summary>
        private readonly ITabularReadableRepository<IOccurrenceEntity, IOccurrence<object>> _occurrenceStorage;

        private readonly ITableQueryGenerator         _queryGenerator;

        /// <summary>
        /// Maps a TypeQualifier wrapping the domain type to the name of the table holding that
        /// type's occurrences.
        /// </summary>
        private readonly IConditionalSelector
        < TypeQualifier
        , NonEmptyString
        >                                             _tableNameSelector;
        public OccurrenceStorageAccessor
        ( ITabularReadableRepository
            < IOccurrenceEntity
            , IOccurrence<object>
            > occurrenceStorage
        , ITableQueryGenerator queryGenerator
        , IConditionalSelector
            < TypeQualifier
            , NonEmptyString
            > tableNameSelector
        )
        {
            if (occurrenceStorage == null) {
                throw new ArgumentNullException(nameof(occurrenceStorage),
                    "[NullGuard] occurrenceStorage is null.");
            }

            if (queryGenerator == null) {
                throw new ArgumentNullException(nameof(queryGenerator),
                    "[NullGuard] queryGenerator is null.");
            }

            if (tableNameSelector == null) {
                throw new ArgumentNullException(nameof(tableNameSelector),
                    "[NullGuard] tableNameSelector is null.");
            }

            _occurrenceStorage = occurrenceStorage;

            _queryGenerator    = queryGenerator;

            _tableNameSelector = tableNameSelector;
        }

        /// <summary>
        /// TDomain only chooses the table and TOccurrence is only the cast target. Neither is
        /// constrained, so a mismatched pair is not caught here and shows up only when the values
        /// are cast.
        /// </summary>
        public async Task<IEnumerable<Occurrence<TOccurrence>>> GetOccurrence<TDomain, TOccurrence>(Guid partitionKey, PropertyName propertyName)
        {
            // Only propertyName is checked: partitionKey is a Guid value type and cannot be null,
            // and Guid.Empty is passed through unchanged.
            if (propertyName == null) {
                throw new ArgumentNullException(nameof(propertyName),
                    "[NullGuard] propertyName is null.");
            }

            ITableQuery tableQueryForOccurrences = _queryGenerator
                .GeneratePropertyQuery
                ( _tableNameSelector.SelectUsing(new TypeQualifier(typeof(TDomain)))
                , partitionKey
                , propertyName
                );

            IEnumerable<IOccurrence<object>> occurrences = 
                await _occurrenceStorage.Where(tableQueryForOccurrences);

            // Select is deferred, so the casts run each time the caller enumerates the result, not
            // before this method returns.
            return occurrences.Select(o => o.CastValue<TOccurrence>());
        }
    }
}
