using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Controls
{
    /// <summary>
    /// A box the platform renderer fills with a linear gradient through Colors, placed at
    /// Locations (0 to 1) along a line at Angle degrees.
    /// </summary>
    public class GradientBoxView : BoxView
    {
        public Color[] Colors { get; set; }

        public double[] Locations { get; set; }

        public double Angle { get; set; }
    }
}
