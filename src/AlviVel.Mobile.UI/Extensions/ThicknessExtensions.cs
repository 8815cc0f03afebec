/*
 * Adds or subtracts two Xamarin.Forms thicknesses side by side and returns the result.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Extensions
{
    public static class ThicknessExtensions
    {
		/// <summary>
		/// Thickness is a struct, so the parameter is a copy and the caller's value is unchanged;
		/// (10,20,10,0) combined with (0,5,0,5) gives (10,25,10,5).
		/// </summary>
		public static Thickness CombineThickness(this Thickness originalThickness, Thickness additionalThickness)
		{
			originalThickness.Left += additionalThickness.Left;
			originalThickness.Top += additionalThickness.Top;
			originalThickness.Right += additionalThickness.Right;
			originalThickness.Bottom += additionalThickness.Bottom;

			return originalThickness;
		}

		/// <summary>
		/// No clamping: subtracting (0,30,0,0) from (10,20,10,0) gives a top of -10.
		/// </summary>
		public static Thickness SubtractThickness(this Thickness originalThickness, Thickness subtractionThickness)
		{
			originalThickness.Left -= subtractionThickness.Left;
			originalThickness.Top -= subtractionThickness.Top;
			originalThickness.Right -= subtractionThickness.Right;
			originalThickness.Bottom -= subtractionThickness.Bottom;

			return originalThickness;
		}
	}
}
