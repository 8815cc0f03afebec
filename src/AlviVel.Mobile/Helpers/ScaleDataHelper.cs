namespace AlviVel.Mobile.Helpers
{
	public static class ScaleDataHelper
	{
		/// <summary>
		/// Scales the data range from an original scale into a new scale
		/// </summary>
		/// <param name="originalRangeStart">Original range start.</param>
		/// <param name="originalRangeEnd">Original range end.</param>
		/// <param name="scaledRangeStart">Scaled range start.</param>
		/// <param name="scaledRangeEnd">Scaled range end.</param>
		/// <param name="originalValue">Original value.</param>
		public static double ScaleDataRange(double originalRangeStart, double originalRangeEnd, double scaledRangeStart, double scaledRangeEnd, double originalValue)
		{
			// Equal original start and end values divide by zero, giving infinity or NaN. Example:
			// scaling 5 from 0..10 onto 0..100 gives 50.
			var scale = (scaledRangeEnd - scaledRangeStart) / (originalRangeEnd - originalRangeStart);
            return scaledRangeStart + (originalValue - originalRangeStart) * scale;
		}
	}
}
