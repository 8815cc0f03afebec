/*
 * Declares an async TryToProceed that takes a producer of T and an IGatekeeperStatusReporter.
 */
using System;
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Services.Gatekeeper
{
    public interface IGateKeeper<T>
    {
        Task TryToProceed(Func<T> func, IGatekeeperStatusReporter statusReporter);
    }
}
