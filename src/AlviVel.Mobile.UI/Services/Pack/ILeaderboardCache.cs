/*
 * Invalidatable cache contract for leaderboard responses, queried per PackFilterRange.
 */
using System.Threading.Tasks;
using AlviVel.Common.Shared.Monad;
using AlviVel.Mobile.Caching;
using AlviVel.PackArea.DataTransfer.Dtos;

namespace AlviVel.Mobile.UI.Services.Pack
{
    public interface ILeaderboardCache: IInvalidatableCache
    {
        /// <summary>
        /// Get and HasValue both default to PackFilterRange.Default, so callers that omit the
        /// argument query the same range in both.
        /// </summary>
        Task<Result<LeaderboardResponseDto>> Get(PackFilterRange packFilterRange = PackFilterRange.Default);
        Task<bool> HasValue(PackFilterRange packFilterRange = PackFilterRange.Default);
    }
}
