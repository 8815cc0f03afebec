/*
 * Holds the display settings for an overlay: colour, alpha, bars, network activity indicator and
 * closing animation. The instance constructor sets the defaults. The static constructor builds a
 * shared white preset with network activity on top of those defaults.
 */
using AlviVel.Mobile.UI.Utilities;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Services.UI
{
    public partial class OverlayParams
    {
        /// <summary>
        /// This is a static instance with settable properties, so a change made through one user is
        /// seen by every other user.
        /// </summary>
        public static OverlayParams AlviVelNetworkDefault;

        public OverlayParams()
        {
            BackgroundColor = Color.Default;

            HasNavigationBar = false;
            HasTabbedBar = false;

            HasNetworkActivity = false;

            // PlatformHelper chooses between the two values by platform. Each value is the fully
            // opaque end of its own scale, 1 or 255.
            Alpha = PlatformHelper.ForPlatform(1f, 255f);

            AnimateClosing = true;
        }


        public Color BackgroundColor { get; set; }

        public bool HasNetworkActivity { get; set; }

        public bool HasTabbedBar { get; set; }

        public bool HasNavigationBar { get; set; }

        public bool AnimateClosing { get; set; }

        public float Alpha { get; set; }

        static OverlayParams()
        {
            // The initializer runs after the instance constructor, so settings it does not list
            // keep their defaults: no bars and animated closing.
            AlviVelNetworkDefault = new OverlayParams
            {
                BackgroundColor = Color.White,
                HasNetworkActivity = true,
                Alpha = PlatformHelper.ForPlatform(
                    0.66f,
                    0.50f)
            };
        }
    }
}
