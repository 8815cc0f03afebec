/*
 * Creates GeoPoint test values from fixed coordinates with 10 metre accuracy, timed at
 * UtcTimeFactory.Now.
 */
using AlviVel.Common.DataGeneration.Builders.Location;
using AlviVel.Common.DataGeneration.Factories.Time;
using AlviVel.Common.Location;
using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Common.DataGeneration.Factories.Location
{
	public static class GeoPointFactory
	{
		public static GeoPoint Default => CreateBuilder().Build();
		
		/// <summary>
		/// Same point as Default, but with the accuracy widened from 10 metres to 1 mile.
		/// </summary>
		public static GeoPoint At1MileAccuracy => CreateBuilder().WithAccuracy(Distance.From(DistanceUnit.Mile, 1)).Build();

		public static GeoPointBuilder CreateBuilder()
		{
			return new GeoPointBuilder()
				.WithLatitude(52.2053)
				.WithLongitude(0.1218)
				.WithAccuracy(Distance.From(DistanceUnit.Metre, 10d))
				.WithDataTime(UtcTimeFactory.Now);
		}
	}
}
