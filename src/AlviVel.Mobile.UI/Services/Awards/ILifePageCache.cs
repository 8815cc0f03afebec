/*
 * Declares a cache returning a Maybe of LifePageDto inside a Result, so a successful lookup by dog
 * id can still be empty.
 */
using System;
using System.Threading.Tasks;
using AlviVel.AwardService.DataTransfer.Dtos;
using AlviVel.Common.Identification;
using AlviVel.Common.Shared.Monad;
using AlviVel.Maybe;
using AlviVel.Mobile.Caching;

namespace AlviVel.Mobile.UI.Services.Awards
{
    public interface ILifePageCache : IInvalidatableCache
    {
        Task<Result<Maybe<LifePageDto>>> Get(Guid dogId);
    }
}
