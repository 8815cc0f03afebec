/*
 * Applies a batch of occurrence deletions: each record is removed from the archive repository,
 * then recorded as deleted in the history repository unless history already holds a newer action
 * for the same parent, property and key. Records run one at a time in enumeration order, each
 * awaited before the next. RollBack undoes nothing, so records processed before a failure stay
 * deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.CommandQuery;
using AlviVel.Common.DataSync.Records;
using AlviVel.Common.DataSync.Storage;
using AlviVel.Common.Interfaces.Storage.Async;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Storage;
using AlviVel.Common.Storage.Table;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Naming;

namespace AlviVel.Common.DataSync.Commands
{
    public class OccurrenceDeletionCommand : IResultCommand, IRollback
    {
        /// <summary>
        /// Enumerated only when ExecuteAsync runs, one pass per call.
        /// </summary>
        private readonly IEnumerable<IOccurrenceRecord<object>> _occurrenceRecords;
        private readonly ITabularRepository<IOccurrenceRecord<object>, IOccurrenceEntity, IOccurrence<object>> _historyRepository;
        private readonly IAsyncWritableRepository<IOccurrenceRecord<object>> _archiveRepository;
        private readonly ILogger _logger;
        private readonly ITableQueryGenerator _tableQueryGenerator;

        public OccurrenceDeletionCommand(
            IEnumerable<IOccurrenceRecord<object>> occurrenceRecords, 
            ITabularRepository<IOccurrenceRecord<object>, IOccurrenceEntity, IOccurrence<object>> historyRepository,
            IAsyncWritableRepository<IOccurrenceRecord<object>> archiveRepository,
            ILogger logger, 
            ITableQueryGenerator tableQueryGenerator)
        {
            if (occurrenceRecords == null) throw new ArgumentNullException(nameof(occurrenceRecords));
            if (historyRepository == null) throw new ArgumentNullException(nameof(historyRepository));
            if (archiveRepository == null) throw new ArgumentNullException(nameof(archiveRepository));
            if (logger == null) throw new ArgumentNullException(nameof(logger));
            if (tableQueryGenerator == null) throw new ArgumentNullException(nameof(tableQueryGenerator));

            _occurrenceRecords = occurrenceRecords;
            _historyRepository = historyRepository;
            _archiveRepository = archiveRepository;
            _logger = logger;
            _tableQueryGenerator = tableQueryGenerator;
        }

        public async Task<CommandResult> ExecuteAsync()
        {
            foreach (var record in _occurrenceRecords)
            {
                _logger.Log(LogEntry.Debug(this, LogData.Create("Processing delete...", record)));

                // The archive delete happens before and regardless of the history check, so
                // discarded records are still removed from the archive.
                await _archiveRepository.Delete(record);

                // The query selects history entities matching this record's parent alias, parent
                // id, property name and data key.
                var query = _tableQueryGenerator.GenerateExactMatchQuery(new NonEmptyString(record.ParentQualifier.FullAlias), record.ParentId, record.PropertyName, record.Data.Key);

                // Equal action times count as latest because only strictly later ones disqualify:
                // stored 10:00 against record 10:00 records the delete, stored 10:05 does not.
                if (await CurrentRecordIsLatest(query, record))
                {
                    _logger.Log(LogEntry.Debug(this, LogData.Create("Record is most recent. Adding as deleted.")));
                    
                    await _historyRepository.Delete(record);
                }
                else if (await NoExistingEntityStored(query))
                {
                    _logger.Log(LogEntry.Debug(this, LogData.Create("Record is not stored. Adding as deleted.")));
                    
                    await _historyRepository.Delete(record);
                }
                else
                {
                    _logger.Log(LogEntry.Debug(this, LogData.Create("Record is not most recent. Discarding.")));
                }
            }

            return CommandResult.ExecutionCompleted();
        }

        /// <summary>
        /// Reports success without touching either repository.
        /// </summary>
        public Result RollBack()
        {
            return Result.Success();
        }

        private async Task<bool> CurrentRecordIsLatest(ITableQuery query, IOccurrenceRecord<object> record)
        {
            // An empty match counts as latest, since Any is then false.
            return !await _historyRepository.Any(query, entity => entity.ActionTime > record.ActionTime);
        }

        private async Task<bool> NoExistingEntityStored(ITableQuery query)
        {
            // Loads the matching entities and reports whether none came back.
            var areStoredEntities = (await _historyRepository.Where(query)).Any();

            return !areStoredEntities;
        }
    }
}
