/*
 * Invalidates cached activity data asynchronously, with no arguments and no result.
 */
using System.Threading.Tasks;

namespace AlviVel.Mobile.Monitor.PostProcessing
{
    public interface IActivityCachesClearer
    {
        Task Invalidate();
    }
}
