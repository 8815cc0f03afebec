using System;
using MR.Gestures;

namespace AlviVel.Mobile.UI.Views.Pack.Statistics.NewestDogs
{
    /// <summary>
    /// Proxy object for a external event to a local event.
    /// </summary>
    public class GestureParentProxy : IGestureParentProxy
    {
        /// <inheritdoc cref="IGestureParentProxy.UpEvent"/>
        public event EventHandler<DownUpEventArgs> UpEvent;
        /// <inheritdoc cref="IGestureParentProxy.DownEvent"/>
        public event EventHandler<DownUpEventArgs> DownEvent;
        /// <inheritdoc cref="IGestureParentProxy.PanEvent"/>
        public event EventHandler<PanEventArgs> PanEvent;

        /// <inheritdoc cref="IGestureParentProxy.Up(object, DownUpEventArgs)"/>
        public void Up(object sender, DownUpEventArgs args) => UpEvent?.Invoke(sender, args);
        /// <inheritdoc cref="IGestureParentProxy.Down(object, DownUpEventArgs)"/>
        public void Down(object sender, DownUpEventArgs args) => DownEvent?.Invoke(sender, args);
        /// <inheritdoc cref="IGestureParentProxy.Panning(object, PanEventArgs)"/>
        public void Panning(object sender, PanEventArgs args) => PanEvent?.Invoke(sender, args);
    }
}
