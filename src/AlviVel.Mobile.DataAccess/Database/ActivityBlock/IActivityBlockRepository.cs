/*
 * Adds to the generic activity block repository a query for device-fetched blocks modified after a
 * UTC time.
 */
using AlviVel.Common.Time;
using AlviVel.Mobile.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AlviVel.Mobile.DataAccess.Database.ActivityBlock
{
	public interface IActivityBlockRepository : IBaseRepository<Models.ActivityBlock>
	{
		Task<List<Models.ActivityBlock>> FindLocalActivityBlocks(UtcTime minDateTime);
	}
}
