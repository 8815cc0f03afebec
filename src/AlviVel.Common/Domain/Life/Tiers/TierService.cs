/*
 * Finds the tier that follows a given tier by comparing point thresholds across all tiers from the
 * asynchronous repository.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Interfaces.Storage.Async;
using AlviVel.Maybe;

namespace AlviVel.Common.Domain.Life.Tiers
{
    public class TierService : ITierService
    {
        private readonly IAsyncReadableRepository<Tier> _tierRepository;

        public TierService(IAsyncReadableRepository<Tier> tierRepository)
        {
            if (tierRepository == null) throw new ArgumentNullException(nameof(tierRepository));
            _tierRepository = tierRepository;
        }

        public async Task<Maybe<Tier>> Next(Tier tier)
        {
            if (tier == null) throw new ArgumentNullException(nameof(tier));

            // Fetches every tier on each call, keeps only those with a strictly higher threshold
            // and takes the lowest of them. With the static thresholds, Silver at 3000 gives Gold
            // at 6000, and Platinum gives an empty Maybe. A tier with the same threshold as the
            // given one is never returned.
            return (await _tierRepository.GetAll())
                .Where(t => t.Threshold > tier.Threshold)
                .OrderBy(t => t.Threshold)
                .FirstMaybe() ?? throw new InvalidOperationException("[NullGuard] Return value of method 'Task`1<Maybe`1<Tier>> TierService::Next(Tier)' is null.");
        }
    }
}
