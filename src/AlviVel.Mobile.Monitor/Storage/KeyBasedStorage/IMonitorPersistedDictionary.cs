/*
 * Exposes the three keyed stores for raw fetch data, dog settings and fetch records, and Clear
 * empties the storage asynchronously.
 */
using System.Threading.Tasks;

namespace AlviVel.Mobile.Monitor.Storage.KeyBasedStorage
{
    internal interface IMonitorPersistedDictionary
    {
        IDictionaryStore<RawFetchDataEntity> RawDataStore { get; }
        IDictionaryStore<DogSettingsEntity> DogSettingsStore { get; }
        IDictionaryStore<FetchRecordEntity> FetchRecordStore { get; }
        Task Clear();
    }
}
