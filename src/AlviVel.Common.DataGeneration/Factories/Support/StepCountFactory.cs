/*
 * Makes a StepCount at UtcTimeFactory.Now with both counts set to zero.
 */
using AlviVel.Common.DataGeneration.Factories.Time;
using AlviVel.Common.Support;

namespace AlviVel.Common.DataGeneration.Factories.Support
{
	public static class StepCountFactory
	{
		public static StepCount Zero => new StepCount(UtcTimeFactory.Now, 0, 0);
	}
}
