/*
 * Holds a shadow's radius, colour and X and Y distances for the platform effect registered under
 * this id.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.Effects
{
    public class ShadowEffect : RoutingEffect
    {
        public float Radius { get; set; }
        public Color Color { get; set; }
        public float DistanceX { get; set; }
        public float DistanceY { get; set; }

        public ShadowEffect()
            : base("AlviVel.ShadowEffect")
        {
        }
    }
}
