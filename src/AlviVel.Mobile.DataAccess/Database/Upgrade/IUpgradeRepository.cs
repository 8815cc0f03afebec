/*
 * Stores two boolean flags: whether the app has been upgraded from V1 and whether legacy activity
 * blocks were uploaded.
 */
using AlviVel.Mobile.Models;
using System.Threading.Tasks;

namespace AlviVel.Mobile.DataAccess.Database.Upgrade
{
	public interface IUpgradeRepository : IBaseRepository<Models.Upgrade>
	{
		Task<bool> HasBeenUpgradedFromV1();
		Task SetHasUpgradedFromV1(bool val);

		Task<bool> LegacyActivityBlocksUploaded();
		Task SetLegacyActivityBlocksUploaded(bool val);
	}
}
