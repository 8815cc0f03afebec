/*
 * A BoxView that carries gradient settings (colors, stop locations and an angle) as plain,
 * non-bindable properties.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.Controls
{
    public class GradientBoxView : BoxView
    {
        public Color[] Colors { get; set; }
        public double[] Locations { get; set; }
        public double Angle { get; set; }
    }
}
