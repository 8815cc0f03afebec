/*
 * Provides monitors and dogs as named tuples, so that each monitor comes paired with its dog.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Domain;

namespace AlviVel.Mobile.Monitor.PreLoad
{
    internal interface IMonitorAndDogProvider
    {
        Task<IEnumerable<(Models.Monitor monitor, Dog dog)>> ProvideMonitorsAndDogs();
    }
}
