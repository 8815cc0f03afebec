using System.Threading.Tasks;

namespace AlviVel.Mobile.Caching
{
    /// <summary>
    /// A cache that can be emptied, so the next read goes to the source again.
    /// </summary>
    public interface IInvalidatableCache
    {
        Task Invalidate();
    }
}
