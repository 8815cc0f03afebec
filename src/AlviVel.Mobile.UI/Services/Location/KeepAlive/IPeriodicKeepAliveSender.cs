/*
 * Declares async start of periodic sending for a dog id, synchronous stopping, and an InProgress
 * flag.
 */
using System;
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Services.Location.KeepAlive
{
    public interface IPeriodicKeepAliveSender
    {
        Task BeginSending(Guid dogId);
        void StopSending();

        bool InProgress { get; }
    }
}
