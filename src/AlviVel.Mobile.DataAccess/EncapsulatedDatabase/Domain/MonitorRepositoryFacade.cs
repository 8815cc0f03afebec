/*
 * Gives the domain a GetById for monitors: it reads a MonitorBasic through the encapsulated
 * repository and maps it to the domain Monitor type.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Basic;
using AlviVel.Common.Facade;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Interfaces.Storage.Async;
using AlviVel.Maybe;
using AlviVel.Mobile.Models;
using DomainMonitor = AlviVel.Common.Domain.Monitor;

namespace AlviVel.Mobile.DataAccess.EncapsulatedDatabase.Domain
{
    using Monitor = AlviVel.Mobile.Models.Monitor;
    public class MonitorRepositoryFacade : IRepositoryFacade<DomainMonitor>
    {
        private readonly IAsyncEncapsulatedRepository<MonitorBasic, Monitor> _repository;
        private readonly IMap _mapper;

        public MonitorRepositoryFacade(IAsyncEncapsulatedRepository<MonitorBasic, Monitor> repository, IMap mapper)
        {
            _repository = repository;
            _mapper = mapper;
        }
        
        public async Task<Maybe<DomainMonitor>> GetById(Guid id)
        {
            var basicMonitor = await _repository.FindById(id);
            // Select passes the lookup result through the mapper, turning the MonitorBasic into a
            // domain monitor.
            return basicMonitor.Select(b => _mapper.MapTo<DomainMonitor>(b));
        }
    }
}
