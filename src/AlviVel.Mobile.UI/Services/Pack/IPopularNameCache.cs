/*
 * Specialises IBasePackCache for MostPopularDogNameResponseDto and declares its own Get with the
 * same signature as the base member.
 */
using System.Threading.Tasks;
using AlviVel.Common.Shared.Monad;
using AlviVel.Mobile.Caching;
using AlviVel.PackArea.DataTransfer.Dtos;

namespace AlviVel.Mobile.UI.Services.Pack
{
    public interface IPopularNameCache : IBasePackCache<MostPopularDogNameResponseDto>, IInvalidatableCache
    {
        Task<Result<MostPopularDogNameResponseDto>> Get();
    }
}
