/*
 * Single invalidatable cache contract covering newest dogs, popular names and popular breeds, each
 * fetched as a Result, plus an async completeness check returning bool.
 */
using System.Threading.Tasks;
using AlviVel.Common.Shared.Monad;
using AlviVel.Mobile.Caching;
using AlviVel.PackArea.DataTransfer.Dtos;

namespace AlviVel.Mobile.UI.Services.Pack
{
    public interface IStatisticsCache : IInvalidatableCache
    {
        Task<Result<NewestDogResponseDto>> GetNewestDogs();
        Task<Result<MostPopularDogNameResponseDto>> GetPopularNames();
        Task<Result<MostPopularDogBreedsResponseDto>> GetPopularBreeds();
        Task<bool> StatisticsCacheIsComplete();
    }
}
