/*
 * Contract for awarding a collection of badges to one dog asynchronously.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Badges;

namespace AlviVel.Common.Awards
{
	public interface IBadgeAwarder
	{
		Task Award([NotNull] Dog dog, [NotNull] ICollection<Badge> badges);
	}
}
