/*
 * Deletes stored fetch data asynchronously: raw data entities, a single fetch record, one set of
 * dog settings, or everything at once.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;

namespace AlviVel.Mobile.Monitor.Storage
{
    internal interface IFetchDataDeleter
    {
        Task DeleteRawData(IEnumerable<RawFetchDataEntity> rawFetchDataEntities);
        Task DeleteFetch(FetchRecord fetchRecord);
        Task DeleteAll();
        Task DeleteSettings(DogSettingsEntity monitorSettings);
    }
}
