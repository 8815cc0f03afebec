/*
 * Generic contract that asynchronously computes an award of type T from a group value, an
 * awardable and a dog.
 */
using AlviVel.Common.Domain;

namespace AlviVel.Common.Awards.Awards
{
    using System.Threading.Tasks;

    public interface IProgressCalculator<in TGroup, T>
        where T : IAward
    {
        Task<T> Calculate(TGroup sequence, IAwardable badge, Dog dog);
    }
}
