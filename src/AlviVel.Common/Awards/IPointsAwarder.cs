/*
 * Contract for applying a collection of points transactions to one dog asynchronously.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Life.PointsTransactions;

namespace AlviVel.Common.Awards
{
	public interface IPointsAwarder
	{
		Task Award([NotNull] Dog dog, [NotNull]ICollection<PointsTransaction> pointsTransactions);
	}
}
