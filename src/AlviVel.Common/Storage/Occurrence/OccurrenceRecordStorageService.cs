/*
 * Stores one occurrence record in three places, in a fixed order. The archived history takes every
 * record. The occurrence history takes it only when nothing under the same table, partition,
 * property and time key has an equal or later action time. The last-updated service is then given
 * the record's class, property, parent and action time. Each step is awaited before the next
 * starts, so a failure in one leaves the later steps undone.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.DataSync.Records;
using AlviVel.Common.DataSync.Storage;
using AlviVel.Common.Interfaces.Storage.Async;
using AlviVel.Common.Logging;
using AlviVel.Common.Storage.Table;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Naming;

namespace AlviVel.Common.Storage.Occurrence
{
    public class OccurrenceRecordStorageService : IOccurrenceRecordStorageService
    {
        private readonly ILogger _logger;

        private readonly IAsyncWritableRepository<IOccurrenceRecord<object>> _archivedHistoryRepository;
        private readonly ITabularRepository<IOccurrenceRecord<object>, IOccurrenceEntity, IOccurrence<object>> _historyRepository;

        private readonly ITableQueryGenerator _tableQueryGenerator;
        private readonly IOccurrenceLastUpdatedService _occurrenceLastUpdatedService;

        public OccurrenceRecordStorageService(
            ILogger logger,
            IAsyncWritableRepository<IOccurrenceRecord<object>> archivedHistoryRepository,
            ITabularRepository<IOccurrenceRecord<object>, IOccurrenceEntity, IOccurrence<object>> historyRepository,
            ITableQueryGenerator tableQueryGenerator,
            IOccurrenceLastUpdatedService occurrenceLastUpdatedService)
        {
            if (logger == null)
            {
                throw new ArgumentNullException(nameof(logger));
            }

            if (archivedHistoryRepository == null)
            {
                throw new ArgumentNullException(nameof(archivedHistoryRepository));
            }

            if (historyRepository == null)
            {
                throw new ArgumentNullException(nameof(historyRepository));
            }

            if (tableQueryGenerator == null)
            {
                throw new ArgumentNullException(nameof(tableQueryGenerator));
            }

            if (occurrenceLastUpdatedService == null)
            {
                throw new ArgumentNullException(nameof(occurrenceLastUpdatedService));
            }

            _logger = logger;
            _archivedHistoryRepository = archivedHistoryRepository;
            _historyRepository = historyRepository;
            _tableQueryGenerator = tableQueryGenerator;
            _occurrenceLastUpdatedService = occurrenceLastUpdatedService;
        }

        /// <inheritdoc/>
        public async Task Store(IOccurrenceRecord<object> occurrenceRecord)
        {
            if (occurrenceRecord == null)
            {
                throw new ArgumentNullException(nameof(occurrenceRecord));
            }

            _logger.Log(LogEntry.Debug(this, LogData.Create("Executing OccurrenceStoreCommand for record:", new object[] { occurrenceRecord })));

            // Any occurrence records that get stored in the Archived History table will always be stored there
            await AddToArchivedHistory(occurrenceRecord);

            // Any occurrence records that you attempt to store in the Occurrence History will only be stored there
            // if no occurrence already stored under the same key has an action time at or after this one.
            await StoreOccurrence(occurrenceRecord);

            // Runs whether or not the occurrence history accepted the record, since
            // StoreOccurrence reports no result back.
            await StoreLastUpdated(occurrenceRecord);
        }

        /// <summary>
        /// Essentially Upserts the last updated record for occurrence records.
        /// </summary>
        private async Task StoreLastUpdated(IOccurrenceRecord<object> occurrenceRecord)
        {
            // The property name is cast to NonEmptyString and then to string to give ClassProperty
            // the plain text of the name.
            var classProperty = new ClassProperty(occurrenceRecord.ParentQualifier, (string)(NonEmptyString)occurrenceRecord.PropertyName);
            var parentId = occurrenceRecord.ParentId;
            var time = occurrenceRecord.ActionTime;
            await _occurrenceLastUpdatedService.TrySaveLastUpdated(classProperty, parentId, time);
        }

        private async Task StoreOccurrence(IOccurrenceRecord<object> occurrenceRecord)
        {
            // Key for the history check: the parent type's full alias is the table, the parent id
            // the partition, and the occurrence's own key the time, which together form the
            // exact-match _id.
            var query = _tableQueryGenerator.GenerateExactMatchQuery(
                new NonEmptyString(occurrenceRecord.ParentQualifier.FullAlias),
                occurrenceRecord.ParentId,
                occurrenceRecord.PropertyName,
                occurrenceRecord.Data.Key);

            var shouldStore = await ShouldStoreOccurrence(query, occurrenceRecord);

            if (shouldStore)
            {
                // Reached only when both checks pass; the archived copy was already written
                // regardless.
                await _historyRepository.Add(occurrenceRecord);
            }
        }

        private Task AddToArchivedHistory(IOccurrenceRecord<object> occurrenceRecord)
        {
            return _archivedHistoryRepository.Add(occurrenceRecord);
        }

        private async Task<bool> ShouldStoreOccurrence(ITableQuery query, IOccurrenceRecord<object> record)
        {
            // First pass looks for any document at all under the exact key.
            var results = await _historyRepository.Where(query);

            var shouldStore = !results.Any();
            if (shouldStore)
            {
                // It's the first record for this occurrence
                // Just store it - no need to get the last time
                // it was updated.
                return true;
            }

            // Second pass runs only when a document already exists: the new record is kept only if
            // every stored one has an earlier action time. With a stored action time of 10:00, a
            // new record at 10:01 is stored, while one at 10:00 or 9:59 is skipped.
            var anyMoreRecentlyUpdated = await _historyRepository.Any(query, entity => entity.ActionTime >= record.ActionTime);
            return !anyMoreRecentlyUpdated;
        }
    }
}
