namespace AlviVel.Mobile.Services.UI
{
    /// <summary>
    /// Describes the overlay that <see cref="IOverlayService"/> shows over the page.
    /// </summary>
    public class OverlayParams
    {
        /// <summary>
        /// The overlay shown while network calls are running.
        /// </summary>
        public static readonly OverlayParams AlviVelNetworkDefault = new OverlayParams { HasNetworkActivity = true };

        public bool HasNetworkActivity { get; set; }
    }
}
