/*
 * Contract for computing a dog's goal streaks; GoalStreakAlgorithm treats validFrom and cutoffDate
 * as inclusive bounds.
 */
using System.Threading.Tasks;
using JetBrains.Annotations;
using AlviVel.Common.Domain;
using AlviVel.Common.Time;

namespace AlviVel.Common.Algorithms
{
	public interface IGoalStreakAlgorithm
	{
		Task<IGoalStreaks> GoalStreaks([NotNull] Dog dog, [NotNull] Date validFrom, [NotNull] Date cutoffDate);
	}
}
