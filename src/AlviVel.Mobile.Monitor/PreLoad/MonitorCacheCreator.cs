/*
 * Builds a MonitorCache from monitor info DTOs, with one entry per DTO keyed by IEEE address and
 * dog id. Each entry pairs the monitor's id, parsed connection key bytes, model, firmware-unknown
 * and hardware-unknown flags and epoch with the dog id and that dog's settings.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Activity.AppService.DataTransfer.Dtos;
using AlviVel.Common.Domain;
using AlviVel.Common.Extensions;
using AlviVel.Common.Identification;
using AlviVel.Common.Support;
using AlviVel.Maybe;
using AlviVel.Mobile.Monitor.PostProcessing.Settings;

namespace AlviVel.Mobile.Monitor.PreLoad
{
    internal class MonitorCacheCreator : IMonitorCacheCreator
    {
        private readonly ISettingsChangedService _settingsChangedService;

        public MonitorCacheCreator(ISettingsChangedService settingsChangedService)
        {
            _settingsChangedService = settingsChangedService;
        }

        public async Task<IMonitorCache> Create(List<MonitorInfoDto> monitorInfoDtos)
        {
            var fetchInfo = new Dictionary<MonitorCacheKey, FetchInfo>();

            foreach (var monitorInfoDto in monitorInfoDtos)
            {
                var dogId = new Id<Dog>(monitorInfoDto.DogId);
                var ieeeAddress = new IeeeAddress(monitorInfoDto.IeeeAddress);
                var key = new MonitorCacheKey(ieeeAddress, dogId);
                var connectionKey = MonitorConnectionKey.Parse(monitorInfoDto.ConnectionKey);
                // Settings are fetched one DTO at a time, each awaited before the next DTO is
                // handled.
                var settings = await _settingsChangedService.Get(dogId);

                var info = new FetchInfo(
                    new MonitorInfo(monitorInfoDto.Id.ToId<Common.Domain.Monitor>(), connectionKey.Bytes, monitorInfoDto.Model, monitorInfoDto.FirmwareUnknown, monitorInfoDto.HardwareUnknown, monitorInfoDto.Epoch),
                    new DogInfo(dogId, settings));

                // Dictionary.Add throws ArgumentException if two DTOs give keys that
                // MonitorCacheKey.Equals treats as equal, meaning the same address and the same
                // dog id.
                fetchInfo.Add(key, info);
            }

            return new MonitorCache(fetchInfo);
        }
    }
}
