/*
 * Persists a newly created basic object and then records its initial occurrences. ExecuteAsync
 * takes the object from the creation record and adds it through the repository the selector picks
 * for that object. It then extracts occurrences from the object, tagged with the record's user id
 * and skipping the basic exclusions, and hands them to an occurrence store command. That command's
 * result becomes this command's result, while RollBack returns a success result and touches no
 * storage.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Basic;
using AlviVel.Common.CommandQuery;
using AlviVel.Common.DataSync.Records;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Storage;
using AlviVel.Common.Storage.Occurrence;
using AlviVel.Maybe;

namespace AlviVel.Common.DataSync.Commands
{
    public class BasicObjectCreateCommand : IResultCommand, IRollback
    {
        private readonly OccurrenceExtractor _occurrenceExtractor;
        private readonly IRecord<BasicObject> _basicCreationRecord;
        private readonly IRepositorySelector _repoistorySelector;
        private readonly ILogger _logger;
        private readonly IOccurrenceRecordStorageService _occurrenceRecordStorageService;

        public BasicObjectCreateCommand(
            IRecord<BasicObject> basicCreationRecord,
            IRepositorySelector repoistorySelector,
            ILogger logger,
            IOccurrenceRecordStorageService occurrenceRecordStorageService)
        {
            if (basicCreationRecord == null) throw new ArgumentNullException(nameof(basicCreationRecord));
            if (repoistorySelector == null) throw new ArgumentNullException(nameof(repoistorySelector));
            if (logger == null) throw new ArgumentNullException(nameof(logger));
            if (occurrenceRecordStorageService == null) throw new ArgumentNullException(nameof(occurrenceRecordStorageService));

            // The extractor is built here rather than injected, so each command instance uses its
            // own OccurrenceExtractor.
            this._occurrenceExtractor = new OccurrenceExtractor();
            this._basicCreationRecord = basicCreationRecord;
            this._repoistorySelector = repoistorySelector;
            this._logger = logger;
            this._occurrenceRecordStorageService = occurrenceRecordStorageService;
        }

        public async Task<CommandResult> ExecuteAsync()
        {
            var package = this._basicCreationRecord.Data;

            this._logger.Log(LogEntry.Debug(this, LogData.Create("Adding basic object to the repository:", package)));
            // The add is awaited before extraction, so if it throws, no occurrences are extracted
            // or stored.
            await this._repoistorySelector.Select(package).Add(package);

            // Occurrences come from the same object that was just added, and the record's user id
            // is attached to them.
            var occurrences = this._occurrenceExtractor.ExtractFrom(package, this._basicCreationRecord.UserId, OccurrenceExtractor.BasicExclusions);
            this._logger.Log(LogEntry.Debug(this, LogData.Create("Extracted initial occurrences for package:", occurrences)));

            // Whatever contents the store command returns pass straight through to the caller as
            // this command's result.
            var occurrenceStoreCommand = new ParameterlessOccurrenceStoreCommand(occurrences, this._occurrenceRecordStorageService);
            return await occurrenceStoreCommand.ExecuteAsync()
                ?? throw new InvalidOperationException("Return value of ExecuteAsync is null.");
        }

        public Result RollBack()
        {
            return Result.Success() ?? throw new InvalidOperationException("Return value of RollBack is null.");
        }
    }
}
