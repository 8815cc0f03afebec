/*
 * Specialises IBasePackCache for NewestDogResponseDto and declares its own Get with the same
 * signature as the base member.
 */
using System.Threading.Tasks;
using AlviVel.Common.Shared.Monad;
using AlviVel.Mobile.Caching;
using AlviVel.PackArea.DataTransfer.Dtos;

namespace AlviVel.Mobile.UI.Services.Pack
{
    public interface INewestDogCache: IBasePackCache<NewestDogResponseDto>, IInvalidatableCache
    {
        Task<Result<NewestDogResponseDto>> Get();
    }
}
