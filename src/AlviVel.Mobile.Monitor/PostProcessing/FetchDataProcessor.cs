/*
 * Uploads every locally stored fetch to the server one dog at a time, then tidies up once all
 * uploads have succeeded. Fetch records, their raw data chunks and all monitor settings are read
 * up front. Fetches are grouped by dog in timestamp order, and each group is sent as one batch. If
 * a batch fails, activity messages for the dogs already uploaded are sent and the run stops there,
 * leaving later dogs' data, all settings and the caches as they were. When every batch succeeds,
 * activity caches are invalidated, activity messages are sent, each settings record has its flag
 * cleared and is deleted, and fetch occurrences are synchronised for every dog that had a fetch.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Activity.AppService.DataTransfer.Dtos;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Maybe;
using AlviVel.Mobile.Connections.API.Fetch;
using AlviVel.Mobile.Monitor.PostProcessing.Settings;
using AlviVel.Mobile.Monitor.Result;
using AlviVel.Mobile.Monitor.Storage;
using AlviVel.Sdk;

namespace AlviVel.Mobile.Monitor.PostProcessing
{
    internal class FetchDataProcessor : IFetchDataProcessor
    {
        private readonly IFetchDataReader _dataReader;
        private readonly IFetchDataDeleter _fetchDataDeleter;
        private readonly IFetchDataApi _fetchDataApi;
        private readonly ISettingsChangedService _settingsChangedService;
        private readonly IValvoLiodk _valvoLiodk;
        private readonly IProcessedFetchActivityMessenger _processedFetchActivityMessenger;
        private readonly IProcessedFetchBatteryService _processedFetchBatteryService;
        private readonly IActivityCachesClearer _activityCachesClearer;

        public FetchDataProcessor(
            IFetchDataReader dataReader,
            IFetchDataDeleter fetchDataDeleter,
            IFetchDataApi fetchDataApi,
            ISettingsChangedService settingsChangedService,
            IValvoLiodk valvoLiodk,
            IProcessedFetchActivityMessenger processedFetchActivityMessenger,
            IProcessedFetchBatteryService processedFetchBatteryService,
            IActivityCachesClearer activityCachesClearer)
        {
            _dataReader = dataReader;
            _fetchDataDeleter = fetchDataDeleter;
            _fetchDataApi = fetchDataApi;
            _settingsChangedService = settingsChangedService;
            _valvoLiodk = valvoLiodk;
            _processedFetchActivityMessenger = processedFetchActivityMessenger;
            _processedFetchBatteryService = processedFetchBatteryService;
            _activityCachesClearer = activityCachesClearer;
        }

        public async Task<MonitorResult> ProcessDataForAllDogs()
        {
            var fetches = _dataReader.GetAllFetches();
            var rawData = _dataReader.GetAllRawData();
            var allMonitorSettings = _dataReader.GetAllMonitorSettings();

            // Sorting happens before grouping so each dog's fetches stay in timestamp order.
            // Groups come out in order of each dog's earliest fetch.
            var fetchesGroupedbyDog = fetches.OrderBy(fetch => fetch.Timestamp).GroupBy(fetch => fetch.DogId.AsGuid);

            // Starting as Success means that with no stored fetches the loop is skipped and the
            // run still invalidates caches, clears settings and returns Success.
            var uploadResult = MonitorResult.Success;
            var results = new List<ProcessedFetchDto>();

            foreach (var fetchesForDog in fetchesGroupedbyDog)
            {
                var fetchesToSend = new List<FetchDto>();
                var fetchesToDelete = new Dictionary<FetchRecord, IEnumerable<RawFetchDataEntity>>();

                foreach (var fetch in fetchesForDog)
                {
                    // This query is lazy. Each of the three SelectRawData calls, and DeleteRawData
                    // later, scans rawData again.
                    var rawFetchData = rawData.Where(data => data.FetchId == fetch.Id);
                    var fetchDto = new FetchDto
                    {
                        ActivityData = SelectRawData(rawFetchData, RawFetchDataType.Activity),
                        StepsData = SelectRawData(rawFetchData, RawFetchDataType.Steps),
                        TotalStepsAndCurrentHour = SelectRawData(rawFetchData, RawFetchDataType.TotalStepsAndCurrentHour),
                        BatteryLevel = fetch.BatteryLevel,
                        DogId = fetch.DogId.AsGuid,
                        ErrorLog = fetch.ErrorLog,
                        MonitorEpoch = fetch.MonitorEpoch,
                        MonitorId = fetch.MonitorId.AsGuid,
                        MonitorModel = fetch.MonitorModel,
                        MonitorFirmware = fetch.MonitorFirmware,
                        MonitorHardware = fetch.MonitorHardware,
                        Timestamp = fetch.Timestamp,
                        Status = fetch.Status
                    };

                    fetchesToSend.Add(fetchDto);
                    fetchesToDelete.Add(fetch, rawFetchData);
                }

                (var monitorResult, var processedFetchDataDto) = await UploadData(fetchesToSend, fetchesToDelete);
                // The battery check runs before the failure test below, using whatever data the
                // upload returned.
                processedFetchDataDto.Do(dto => _processedFetchBatteryService.CheckForBatteryWarnings(dto));

                uploadResult = monitorResult;

                if (uploadResult.Failed)
                {
                    // Dogs already in results have had their local data deleted by earlier
                    // successful uploads, so their messages are still sent before returning.
                    if (results.Any())
                    {
                        await _processedFetchActivityMessenger.SendActivityMessages(results);
                    }

                    return uploadResult;
                }

                // No data object, or a null Fetches list, counts as no processed fetches.
                processedFetchDataDto.Do(dto => results.AddRange(dto.Fetches ?? new List<ProcessedFetchDto>()));
            }

            // This covers every dog that had a fetch, taken from all fetches read at the start
            // rather than only from what the server returned.
            var dogIds = fetches.Select(x => x.DogId.AsGuid).Distinct();

            await _activityCachesClearer.Invalidate();
            await _processedFetchActivityMessenger.SendActivityMessages(results);

            // Settings are cleared and deleted only after every dog's upload has succeeded; an
            // early return skips this loop.
            foreach (var monitorSettings in allMonitorSettings)
            {
                await _settingsChangedService.ClearFlag(new Id<Dog>(monitorSettings.DogId));
                await _fetchDataDeleter.DeleteSettings(monitorSettings);
            }

            await SynchroniseOccurrences(dogIds);

            return uploadResult;
        }

        /// <summary>
        /// Local fetch records and raw data are deleted only after a successful upload. After a
        /// failure nothing is deleted, so the next run reads the same batch again.
        /// </summary>
        private async Task<(MonitorResult, Maybe<ProcessedFetchDataDto>)> UploadData(List<FetchDto> fetchesToSend, Dictionary<FetchRecord, IEnumerable<RawFetchDataEntity>> fetchesToDelete)
        {
            var result = await _fetchDataApi.Upload(fetchesToSend);
            if (!result.Succeeded) return (MonitorResult.Failure, Maybe<ProcessedFetchDataDto>.Nothing);

            foreach (var toDelete in fetchesToDelete)
            {
                await _fetchDataDeleter.DeleteFetch(toDelete.Key);
                await _fetchDataDeleter.DeleteRawData(toDelete.Value);
            }

            // Data can be null, and the Maybe then holds nothing.
            return (MonitorResult.Success, result.Data.ToMaybe());
        }

        /// <summary>
        /// Each matching chunk becomes one element of the result. For example, a fetch with two
        /// Activity chunks and no Steps chunks gives two arrays for Activity and an empty array,
        /// not null, for Steps.
        /// </summary>
        private static byte[][] SelectRawData(IEnumerable<RawFetchDataEntity> rawFetchData, RawFetchDataType rawFetchDataType)
        {
            return rawFetchData
                .Where(data => data.Type == rawFetchDataType)
                .Select(data => data.Data)
                .ToArray();
        }

        /// <summary>
        /// True as soon as any fetch record is stored. The read is synchronous and is wrapped in a
        /// completed task.
        /// </summary>
        public Task<bool> HasPendingFetchData()
        {
            var result = _dataReader.GetAllFetches().Any();

            return Task.FromResult(result);
        }

        /// <summary>
        /// Dogs are handled one after another. A dog the SDK cannot find is skipped without error.
        /// </summary>
        private async Task SynchroniseOccurrences(IEnumerable<System.Guid> dogIds)
        {
            foreach (var dogId in dogIds)
            {
                var maybeDog = await _valvoLiodk.Domain.Get<Dog>(dogId);

                if (maybeDog.HasValue)
                {
                    await _valvoLiodk.DataSync.SynchroniseDogFetchOccurrences(maybeDog.Value);
                }
            }
        }
    }
}
