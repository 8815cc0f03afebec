using System.Threading.Tasks;
using AlviVel.Common.Awards;
using AlviVel.Common.Domain;

namespace AlviVel.SDK.Awards
{
    /// <summary>
    /// A component that is able to calculate a progression counter.
    /// </summary>
    public interface IProgressCalculator<in TGroup, T> where T : IAward
    {
        /// <summary>
        /// Returns the award progress for the dog against the given badge within the group.
        /// </summary>
        Task<T> Calculate(TGroup sequence, IAwardable badge, Dog dog);
    }
}
