/*
 * Builds an IMonitorCache asynchronously from a list of MonitorInfoDto objects; the cache it
 * returns answers lookups synchronously.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Activity.AppService.DataTransfer.Dtos;

namespace AlviVel.Mobile.Monitor.PreLoad
{
    internal interface IMonitorCacheCreator
    {
        Task<IMonitorCache> Create(List<MonitorInfoDto> monitorInfoDtos);
    }
}
