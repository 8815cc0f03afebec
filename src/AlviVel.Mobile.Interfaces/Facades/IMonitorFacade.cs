/*
 * Monitor operations on the mobile models, each returning ResultOrDefault. It matches the domain
 * monitor facade except for UpdateEpochForMonitor, which takes a UtcTime as the new epoch. As
 * there, DetachMonitor needs only the dog and not the monitor.
 */
using System.Threading.Tasks;
using AlviVel.Common.Time;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Utilities.ResultTypes;

namespace AlviVel.Mobile.Interfaces.Facades
{
    public interface IMonitorFacade
    {
        Task<ResultOrDefault<Monitor>> UpdateEpochForMonitor(Monitor monitor, UtcTime newEpoch);
        Task<ResultOrDefault<Monitor>> CreateMonitor(string ieeeAddress);
        Task<ResultOrDefault<Monitor>> CreateMonitor(Monitor monitor);
        Task<ResultOrDefault<Monitor>> UpdateMonitor(Monitor monitor);
        Task<ResultOrDefault<Dog>> AttachMonitor(Dog dog, Monitor monitor);
        Task<ResultOrDefault<Dog>> ReplaceMonitor(Dog dog, Monitor monitor);
        Task<ResultOrDefault<Dog>> DetachMonitor(Dog dog);
    }
}
