/*
 * Declares the async client contract for pack area data: newest dogs, popular names and breeds,
 * and leaderboards. GetLeaderboards uses PackFilterRange.AllTime when called without a range.
 */
using AlviVel.Common.Shared.Monad;
using AlviVel.PackArea.DataTransfer.Dtos;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Connections.API.Pack
{
    public interface IPackClientApi
    {
        Task<Result<NewestDogResponseDto>> GetNewestDogs();
        Task<Result<MostPopularDogNameResponseDto>> GetPopularNames();
        Task<Result<MostPopularDogBreedsResponseDto>> GetPopularBreeds();
        Task<Result<LeaderboardResponseDto>> GetLeaderboards(PackFilterRange packFilterRange = PackFilterRange.AllTime);
    }
}
