/*
 * Declares the async call that fetches a dog's badge page, wrapped in a Result.
 */
using AlviVel.AwardService.DataTransfer.Dtos;
using AlviVel.Common.Shared.Monad;
using System;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Connections.API.Badge
{
    public interface IBadgeClientApi
    {
        Task<Result<BadgePageDto>> GetBadgePage(Guid dogId);
    }
}
