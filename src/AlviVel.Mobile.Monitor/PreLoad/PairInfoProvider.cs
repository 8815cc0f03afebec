/*
 * Builds a PairInfo by keying each provided dog by its monitor's IEEE address and its own id. The
 * map is paired with a newly generated monitor id and connection key.
 */
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Extensions;
using AlviVel.Common.Support;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.Monitor.PreLoad
{
    internal class PairInfoProvider : IPairInfoProvider
    {
        private readonly IMonitorAndDogProvider _monitorAndDogProvider;

        public PairInfoProvider(IMonitorAndDogProvider monitorAndDogProvider)
        {
            _monitorAndDogProvider = monitorAndDogProvider;
        }

        public async Task<IPairInfo> ProvidePairInfo()
        {
            var monitorsAndDogs = await _monitorAndDogProvider.ProvideMonitorsAndDogs();
            // ToDictionary throws ArgumentException if two monitor-and-dog pairs produce equal
            // keys, meaning the same address and the same dog id.
            var owners = monitorsAndDogs.ToDictionary(x => new MonitorCacheKey(new IeeeAddress(x.monitor.IeeeAddress), ((DomainObject)x.dog).Id.ToId<Common.Domain.Dog>()), x => x.dog);

            // A fresh GUID and a newly generated connection key are made on every call, so
            // repeated calls never share a monitor id.
            return new PairInfo(System.Guid.NewGuid().ToId<Common.Domain.Monitor>(), MonitorConnectionKey.Generate(), owners);
        }
    }
}
