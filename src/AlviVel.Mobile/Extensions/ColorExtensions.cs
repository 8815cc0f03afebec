/*
 * Converts a Xamarin.Forms colour, whose channels are doubles from 0 to 1, to a hex string or an
 * OxyPlot colour by scaling each channel by 255 and truncating.
 */
using OxyPlot;
using Xamarin.Forms;

namespace AlviVel.Mobile.Extensions
{
    public static class ColorExtensions
    {
        public static string ToHexColor(this Color color)
        {
            try
            {
                int r = (int)(color.R * 255);
                int g = (int)(color.G * 255);
                int b = (int)(color.B * 255);

                // Alpha is dropped here; for R=1, G=0.5, B=0 the channels become 255, 127 and 0,
                // giving #FF7F00.
                return $"#{r:X2}{g:X2}{b:X2}";
            }
            catch { }
            return null;
        }

        public static OxyColor ToOxyColor(this Color color)
        {
            return OxyColor.FromArgb((byte)(color.A * 255), (byte)(color.R * 255), (byte)(color.G * 255), (byte)(color.B * 255));
        }
    }
}
