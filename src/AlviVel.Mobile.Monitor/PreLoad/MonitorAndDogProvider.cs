/*
 * Reads the locally stored dogs through the dog facade and pairs each dog that has a monitor with
 * that monitor mapped to the mobile Monitor model. Dogs whose Monitor has no value are left out of
 * the result.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Mobile.Interfaces.Facades;
using AlviVel.Mobile.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Monitor.PreLoad
{
    internal class MonitorAndDogProvider : IMonitorAndDogProvider
    {        
        private readonly IDomainDogFacade _dogFacade;
        private readonly IMap _mapper;

        public MonitorAndDogProvider(
            IDomainDogFacade dogFacade,
            IMap mapper)
        {            
            _dogFacade = dogFacade;
            _mapper = mapper;
        }

        public async Task<IEnumerable<(AlviVel.Mobile.Models.Monitor monitor, Common.Domain.Dog dog)>> ProvideMonitorsAndDogs()
        {            
            var dogs = await _dogFacade.GetFromLocal();
            
            // The query is deferred: filtering and mapping run when the caller enumerates the
            // result, and again on each enumeration, not inside this method.
            return dogs
                .Where(dog => dog.Monitor.HasValue)
                .Select(dog => (_mapper.MapTo<AlviVel.Mobile.Models.Monitor>(dog.Monitor), dog));
        }
    }
}
