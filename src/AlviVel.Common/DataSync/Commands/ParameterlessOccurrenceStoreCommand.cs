/*
 * Binds a record sequence at construction so the command can run through the parameterless
 * ExecuteAsync, which forwards the stored sequence to the inherited ExecuteAsync(data).
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.CommandQuery;
using AlviVel.Common.DataSync.Records;
using AlviVel.Common.Storage.Occurrence;

namespace AlviVel.Common.DataSync.Commands
{
    [Obsolete("Use 'OccurrenceStoreCommand'.")]
    public class ParameterlessOccurrenceStoreCommand : OccurrenceStoreCommand, IResultCommand, IRollback
    {
        /// <summary>
        /// Kept as given, so a lazy sequence is enumerated each time ExecuteAsync runs.
        /// </summary>
        private readonly IEnumerable<IOccurrenceRecord<object>> _occurrenceRecords;

        public ParameterlessOccurrenceStoreCommand(IEnumerable<IOccurrenceRecord<object>> occurrenceRecords, IOccurrenceRecordStorageService occurrenceRecordStorageService)
        : base(occurrenceRecordStorageService)
        {
            if (occurrenceRecords == null)
                throw new ArgumentNullException(nameof(occurrenceRecords));
            if (occurrenceRecordStorageService == null)
                throw new ArgumentNullException(nameof(occurrenceRecordStorageService));
            
            _occurrenceRecords = occurrenceRecords;
        }
        
        public Task<CommandResult> ExecuteAsync()
        {
            // Storing, ordering and rollback behave exactly as in OccurrenceStoreCommand.
            return ExecuteAsync(_occurrenceRecords);
        }
    }
}
