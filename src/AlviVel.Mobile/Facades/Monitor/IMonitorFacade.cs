/*
 * Monitor operations return ResultOrDefault, which carries a status alongside the value: creating
 * a monitor from an IEEE address, updating its epoch, and attaching, replacing or detaching it on
 * a dog. The dog operations take an IDogFacade from the caller instead of holding one.
 */
using AlviVel.Common.Time;
using AlviVel.Mobile.Facades.Dogs;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.ResultTypes;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Facades.Monitor
{
    public interface IMonitorFacade
    {
        Task<ResultOrDefault<Models.Monitor>> UpdateEpochForMonitor(Models.Monitor monitor, UtcTime newEpoch);
        Task<ResultOrDefault<Models.Monitor>> CreateMonitor(string ieeeAddress);
        
        Task<ResultOrDefault<Dog>> AttachMonitor(IDogFacade dogFacade, Dog dog, Models.Monitor monitor);
        Task<ResultOrDefault<Dog>> ReplaceMonitor(IDogFacade dogFacade, Dog dog, Models.Monitor monitor);
        Task<ResultOrDefault<Dog>> DetachMonitor(IDogFacade dogFacade, Dog dog);
    }
}
