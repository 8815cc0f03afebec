/*
 * Supplies the tariff through the repository facade interface and builds it from line items read
 * through the injected repository.
 */
using System;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using AlviVel.Common.Domain.Life.Tariffs;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Maybe;

namespace AlviVel.Common.Facade
{
    public class TariffFacade : IRepositoryFacade<AlviVel.Common.Domain.Life.Tariffs.Tariff>
    {
        private readonly ISpecifiedIdReadableRepository<System.Guid, global::AlviVel.Common.Domain.Life.LineItem> _lineItemRepository;

        public TariffFacade(ISpecifiedIdReadableRepository<System.Guid, global::AlviVel.Common.Domain.Life.LineItem> lineItemRepository)
        {
            if (lineItemRepository == null)
            {
                throw new System.ArgumentNullException("lineItemRepository", "[NullGuard] lineItemRepository is null.");
            }

            _lineItemRepository = lineItemRepository;
        }
        
        public Task<Maybe<AlviVel.Common.Domain.Life.Tariffs.Tariff>> GetById(System.Guid id)
        {
            // The id is ignored: every call builds a fresh DefaultTariffFactory over the line item
            // repository and returns the result of its Make call as an already completed task.
            return Task.FromResult<Maybe<AlviVel.Common.Domain.Life.Tariffs.Tariff>>(new DefaultTariffFactory(_lineItemRepository).Make().ToMaybe()) ?? throw new System.InvalidOperationException("[NullGuard] Return value of method 'System.Threading.Tasks.Task`1<AlviVel.Maybe.Maybe`1<AlviVel.Common.Domain.Life.Tariffs.Tariff>> AlviVel.Common.Facade.TariffFacade::GetById(System.Guid)' is null.");
        }
    }
}
