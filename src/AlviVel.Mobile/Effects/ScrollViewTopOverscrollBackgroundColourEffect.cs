/*
 * Passes one background colour to the platform effect registered under this id for a scroll view.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.Effects
{
    public class ScrollViewTopOverscrollBackgroundColourEffect : RoutingEffect
    {
        public Color BackgroundColor { get; set; }

        public ScrollViewTopOverscrollBackgroundColourEffect() : base("AlviVel.ScrollViewTopOverscrollBackgroundColourEffect")
        {
        }
    }
}
