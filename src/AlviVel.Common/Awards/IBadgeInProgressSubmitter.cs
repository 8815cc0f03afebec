/*
 * Contract for submitting one dog's in-progress badges as an asynchronous call.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Badges;

namespace AlviVel.Common.Awards
{
	public interface IBadgeInProgressSubmitter
	{
		Task Submit([NotNull]Dog dog, [NotNull]IEnumerable<BadgeInProgress> badges);
	}
}
