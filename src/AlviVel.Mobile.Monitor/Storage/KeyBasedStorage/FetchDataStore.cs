/*
 * Reads, writes and deletes fetch data on top of three persisted dictionary stores, for fetch
 * records, raw data and dog settings, plus one in-memory store for monitor versions. Every write
 * creates a new Guid for its entity and uses the Guid's string form as the dictionary key, and
 * deletes pass that same string form back. Monitor versions live only in memory and are not
 * touched by DeleteAll, which clears only the persisted dictionary.
 */
using AlviVel.Common;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Shared.Enums;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;
using AlviVel.Mobile.Monitor.Storage.InMemory;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Extensions;

namespace AlviVel.Mobile.Monitor.Storage.KeyBasedStorage
{    
    internal class FetchDataStore : IFetchDataReader, IFetchDataWriter, IFetchDataDeleter
    {        
        private readonly IInMemoryFetchStore<MonitorVersion> _monitorVersionStore;
        private readonly IMonitorPersistedDictionary _monitorPersistedDictionary;

        public FetchDataStore(
            IInMemoryFetchStore<MonitorVersion> monitorVersionStore,
            IMonitorPersistedDictionary monitorPersistedDictionary)
        {
            _monitorVersionStore = monitorVersionStore;
            _monitorPersistedDictionary = monitorPersistedDictionary;
        }

        /// <summary>
        /// Converts each stored entity to a domain FetchRecord; no ordering is applied here.
        /// </summary>
        public List<FetchRecord> GetAllFetches()
        {            
            return _monitorPersistedDictionary.FetchRecordStore
                .GetAll()
                .Select(entity => entity.ToFetchRecord())
                .ToList();
        }

        public List<RawFetchDataEntity> GetAllRawData()
        {            
            return _monitorPersistedDictionary.RawDataStore.GetAll();
        }

        public Maybe<MonitorVersion> GetMonitorVersion(FetchId fetchId)
        {            
            return _monitorVersionStore.Get(fetchId);
        }

        public List<DogSettingsEntity> GetAllMonitorSettings()
        {            
            return _monitorPersistedDictionary.DogSettingsStore.GetAll();
        }

        public async Task AddData(FetchId fetchId, RawFetchDataType type, byte[] data)
        {
            // Each call stores a separate entity under a fresh Guid, so several raw blocks can
            // belong to one fetch, linked only through FetchId.
            var entity = new RawFetchDataEntity
            {
                Id = System.Guid.NewGuid(),
                FetchId = fetchId.AsGuid,
                Type = type,
                Data = data
            };

            await _monitorPersistedDictionary.RawDataStore.Insert(entity.Id.ToString(), entity);            
        }

        public async Task<FetchId> AddFetch(
            UtcTime timestamp,
            Id<Common.Domain.Monitor> monitorId,
            MonitorModelVersion monitorModel,
            Maybe<string> monitorFirmware,
            Maybe<string> monitorHardware,
            UtcTime monitorEpoch,
            Id<Dog> dogId,
            byte status,
            Maybe<Voltage> batteryLevel,
            byte[] errorLog)
        {
            // Maps domain types to storable ones: times through TimeConvert, ids to Guids, empty
            // Maybes to null and voltage to millivolts, so a 3.7 V reading would be stored as
            // 3700.
            var entity = new FetchRecordEntity
            {
                Id = System.Guid.NewGuid(),
                Timestamp = TimeConvert.ToDateTime(timestamp),
                MonitorId = monitorId.AsGuid,
                MonitorEpoch = TimeConvert.ToDateTime(monitorEpoch),
                MonitorModel = monitorModel,
                MonitorFirmware = monitorFirmware.ToNullableReference(),
                MonitorHardware = monitorHardware.ToNullableReference(),
                DogId = dogId.AsGuid,
                Status = status,
                BatteryLevelInMillivolts = batteryLevel.Select(b => b.InMillivolts).ToNullable(),
                ErrorLog = errorLog
            };

            await _monitorPersistedDictionary.FetchRecordStore.Insert(entity.Id.ToString(), entity);

            // The returned FetchId wraps the same Guid used as the store key, which AddData and
            // AddMonitorVersion take to link data to this fetch.
            return new FetchId(entity.Id);
        }

        public void AddMonitorVersion(FetchId fetchId, MonitorVersion version)
        {            
            // Held only in memory; the version is not saved with the fetch record.
            _monitorVersionStore.Add(fetchId, version);
        }

        public async Task MarkSettingsChanged(Id<Dog> dogId)
        {
            // Each call adds a new entry, so marking the same dog twice stores two entries.
            var settingsEntity = new DogSettingsEntity
            {
                Id = System.Guid.NewGuid(),
                DogId = dogId.AsGuid
            };

            await _monitorPersistedDictionary.DogSettingsStore.Insert(settingsEntity.Id.ToString(), settingsEntity);
        }

        public async Task DeleteRawData(IEnumerable<RawFetchDataEntity> rawFetchDataEntities)
        {
            await _monitorPersistedDictionary.RawDataStore.Delete(rawFetchDataEntities
                .Select(x => x.Id.ToString())
                .ToList());
        }

        public async Task DeleteFetch(FetchRecord fetchRecord)
        {
            // Only the Id matters here; it gives the same string key that AddFetch used when
            // inserting.
            var fetchRecordEntity = new FetchRecordEntity { Id = fetchRecord.Id };
            await _monitorPersistedDictionary.FetchRecordStore.Delete(fetchRecordEntity.Id.ToString());
        }

        public async Task DeleteAll()
        {
            await _monitorPersistedDictionary.Clear();
        }

        public async Task DeleteSettings(DogSettingsEntity monitorSettings)
        {
            // Deletes by the entry's own Id, not by DogId, so other entries for the same dog
            // remain.
            await _monitorPersistedDictionary.DogSettingsStore.Delete(monitorSettings.Id.ToString());
        }
    }
}
