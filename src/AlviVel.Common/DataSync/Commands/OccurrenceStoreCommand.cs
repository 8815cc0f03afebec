/*
 * Stores each occurrence record passed to ExecuteAsync through the storage service, one at a time
 * in enumeration order, each awaited before the next starts.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.CommandQuery;
using AlviVel.Common.DataSync.Records;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Storage.Occurrence;

namespace AlviVel.Common.DataSync.Commands
{
    public class OccurrenceStoreCommand : IResultCommand<IEnumerable<IOccurrenceRecord<object>>>, IRollback
    {
        private readonly IOccurrenceRecordStorageService _occurrenceRecordStorageService;

        public OccurrenceStoreCommand(IOccurrenceRecordStorageService occurrenceRecordStorageService)
        {
            if (occurrenceRecordStorageService == null)
                throw new ArgumentNullException(nameof(occurrenceRecordStorageService));
            
            _occurrenceRecordStorageService = occurrenceRecordStorageService;
        }
        
        public async Task<CommandResult> ExecuteAsync(IEnumerable<IOccurrenceRecord<object>> data)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));
            
            // An empty sequence stores nothing and still completes; a failing Store ends the loop
            // with earlier records already stored.
            foreach (var occurrenceRecord in data)
            {
                await _occurrenceRecordStorageService.Store(occurrenceRecord);
            }
            return CommandResult.ExecutionCompleted();
        }

        public Result RollBack()
        {
            // Nothing stored is removed; rollback returns the same completed result as a
            // successful execution.
            return CommandResult.ExecutionCompleted();
        }
    }
}
