/*
 * Groups the three dictionary stores for fetch records, raw fetch data and dog settings behind one
 * object, each supplied through the constructor. Clear empties all three by removing each store's
 * property in turn.
 */
using AlviVel.Mobile.CurrentApplication;
using AlviVel.Mobile.Monitor.Storage;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Monitor.Storage.KeyBasedStorage
{
    internal class FormsMonitorPersistedDictionary : IMonitorPersistedDictionary
    {
        private readonly ICurrentApplication _currentApplication;

        public FormsMonitorPersistedDictionary(
            ICurrentApplication currentApplication,
            IDictionaryStore<RawFetchDataEntity> rawFetchDataStore,
            IDictionaryStore<DogSettingsEntity> dogSettingsDataStore,
            IDictionaryStore<FetchRecordEntity> fetchRecordDataStore)
        {
            RawDataStore = rawFetchDataStore;
            DogSettingsStore = dogSettingsDataStore;
            FetchRecordStore = fetchRecordDataStore;
            _currentApplication = currentApplication;
        }

        public IDictionaryStore<FetchRecordEntity> FetchRecordStore { get; }

        public IDictionaryStore<RawFetchDataEntity> RawDataStore { get; }

        public IDictionaryStore<DogSettingsEntity> DogSettingsStore { get; }

        public async Task Clear()
        {
            // The deletes are awaited one after another; if one throws, the stores after it keep
            // their data.
            await FetchRecordStore.DeleteAll();
            await RawDataStore.DeleteAll();
            await DogSettingsStore.DeleteAll();            
        }
    }
}
