/*
 * Turns a streak length in days into a localised display string.
 */
using JetBrains.Annotations;
using AlviVel.Common.Localisation;

namespace AlviVel.Common.Awards
{
	public interface IGoalStreakFormatter
	{
		[NotNull]
		LocalisedString Format(int days);
	}
}
