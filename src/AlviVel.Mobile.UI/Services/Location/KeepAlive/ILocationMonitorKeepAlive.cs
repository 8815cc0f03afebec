/*
 * Contract to start keep-alive for one dog's location monitoring, optionally forcing the screen
 * on, and to stop it.
 */
using System;

namespace AlviVel.Mobile.UI.Services.Location.KeepAlive
{
    public interface ILocationMonitorKeepAlive
    {
        void Start(Guid dogId, bool forceKeepScreenOn);
        void Stop();
    }
}
