/*
 * Converts Xamarin.Forms colours, whose channels run from 0 to 1, to a hex string or an OxyPlot
 * colour by scaling each channel by 255.
 */
using OxyPlot;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Extensions
{
	public static class ColorExtensions
	{
		public static string ToHexColor(this Color color)
		{
			try
			{
				int red = (int)(color.R * 255);
				int green = (int)(color.G * 255);
				int blue = (int)(color.B * 255);

				// Alpha is dropped and channels are truncated: R=1, G=0.5, B=0 gives 255, 127, 0
				// and so "#FF7F00"; any exception makes the method return null.
				string hexColour = string.Format($"#{red:X2}{green:X2}{blue:X2}");
				return hexColour;
			}
			catch { }

			return default;
		}

		public static OxyColor ToOxyColor(this Color color)
		{
			return OxyColor.FromArgb(
				(byte)(color.A * 255),
				(byte)(color.R * 255),
				(byte)(color.G * 255),
				(byte)(color.B * 255)
			);
		}
	}

}
