/*
 * Serves tiers from the in-memory StaticTiers.All list behind the asynchronous repository
 * interfaces and returns already completed tasks with no I/O. Lookups by id and by predicate both
 * scan that list on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Interfaces.Storage.Async;
using AlviVel.Maybe;

namespace AlviVel.Common.Domain.Life.Tiers
{
    public class StaticallyBackedTierRepository : IAsyncReadableRepository<Tier>, IAsyncSpecifiedIdReadableRepository<System.Guid, Tier>
    {
        public Task<Maybe<Tier>> FindById(System.Guid id)
        {
            // SingleOrDefault yields null when no tier has the id, which ToMaybe then wraps, and
            // it throws InvalidOperationException if two tiers share the id.
            return Task.FromResult(StaticTiers.All.SingleOrDefault(tier => tier.Id == id)
                .ToMaybe()) ?? throw new System.InvalidOperationException("[NullGuard] Return value of method 'System.Threading.Tasks.Task`1<AlviVel.Maybe.Maybe`1<AlviVel.Common.Domain.Life.Tiers.Tier>> AlviVel.Common.Domain.Life.Tiers.StaticallyBackedTierRepository::FindById(System.Guid)' is null.");
        }

        public Task<IList<Tier>> Where(Expression<Func<Tier, bool>> predicate)
        {
            if (predicate == null)
            {
                throw new System.ArgumentNullException("predicate", "[NullGuard] predicate is null.");
            }
            // Compiling the expression lets it run in memory over the static list; each call
            // compiles it again and returns a new list.
            Func<Tier, bool> compiledPredicate = predicate.Compile();
            return Task.FromResult((IList<Tier>)StaticTiers.All.Where(compiledPredicate).ToList()) ?? throw new System.InvalidOperationException("[NullGuard] Return value of method 'System.Threading.Tasks.Task`1<System.Collections.Generic.IList`1<AlviVel.Common.Domain.Life.Tiers.Tier>> AlviVel.Common.Domain.Life.Tiers.StaticallyBackedTierRepository::Where(System.Linq.Expressions.Expression`1<System.Func`2<AlviVel.Common.Domain.Life.Tiers.Tier,System.Boolean>>)' is null.");
        }
    }
}
