/*
 * Stores one occurrence record whose value is typed only as object.
 */
using AlviVel.Common.DataSync.Records;
using System.Threading.Tasks;

namespace AlviVel.Common.Storage.Occurrence
{
    public interface IOccurrenceRecordStorageService
    {
        Task Store(IOccurrenceRecord<object> occurrence);
    }
}
