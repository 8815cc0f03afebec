/*
 * Creates LostContactInfo test values whose default has a segment limit of 1 and its hour, minute
 * and second cut-offs all set to zero.
 */
using AlviVel.Common.DataGeneration.Builders.Location;
using AlviVel.Common.Location;

namespace AlviVel.Common.DataGeneration.Factories.Location
{
	public static class LostContactInfoFactory
	{
		public static LostContactInfo Default => CreateBuilder().Build();

		public static LostContactInfoBuilder CreateBuilder()
		{
			return new LostContactInfoBuilder()
				.WithSegmentLimit(1)
				.WithHourCutOff(0)
				.WithMinuteCutOff(0)
				.WithSecondCutOff(0);
		}
	}
}
