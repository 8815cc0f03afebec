/*
 * Declares a cache returning a Result of BadgePageDto by dog id; unlike the life page cache, it
 * has no Maybe layer.
 */
using System;
using System.Threading.Tasks;
using AlviVel.AwardService.DataTransfer.Dtos;
using AlviVel.Common.Identification;
using AlviVel.Common.Shared.Monad;
using AlviVel.Mobile.Caching;

namespace AlviVel.Mobile.UI.Services.Badge
{
    public interface IBadgesPageCache : IInvalidatableCache
    {
        Task<Result<BadgePageDto>> GetBadgePage(Guid dogId);
    }
}
