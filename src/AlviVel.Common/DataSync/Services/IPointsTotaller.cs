/*
 * Contract for summing a points series into an integer total.
 */
using AlviVel.Common.Domain.Life.PointsTransactions;

namespace AlviVel.Common.DataSync.Services
{
	public interface IPointsTotaller
	{
		int CalculateTotalPoints(PointsSeries pointsSeries);
	}
}
