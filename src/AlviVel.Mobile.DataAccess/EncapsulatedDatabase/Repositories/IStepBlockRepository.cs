/*
 * Declares a single query for local step blocks from a UTC time; unlike the other repositories
 * here it does not extend IBaseRepository.
 */
using AlviVel.Common.Legacy.Domain;
using AlviVel.Common.Time;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.DataAccess.Database.ActivityBlock;
using AlviVel.Mobile.DataAccess.EncapsulatedDatabase.Models;
using SQLite;
using System.Collections.Generic;
using System.Threading.Tasks;
using ActivityBlock = AlviVel.Mobile.Models.ActivityBlock;

namespace AlviVel.Mobile.DataAccess.EncapsulatedDatabase.Repositories
{
	public interface IStepBlockRepository
	{
		Task<List<StepBlock>> FindLocalStepBlocks(UtcTime fromDateTime);
	}
}
