/*
 * Source of a dog's stored activity days; GoalStreakAlgorithm sorts and filters the list itself.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;
using AlviVel.Common.Domain;
using ActivityDay = AlviVel.Common.Legacy.DTO.ActivityDay;

namespace AlviVel.Common.Awards
{
	public interface IActivityDayDataAccessor
	{
		Task<List<ActivityDay>> GetActivityDays([NotNull]Dog dog);
	}
}
