/*
 * Reads and writes two boolean flags on Upgrade rows: whether the upgrade from V1 has run, and
 * whether legacy activity blocks have been uploaded.
 */
using System.Threading.Tasks;

namespace AlviVel.Mobile.Services.Database.Upgrade
{
    public interface IUpgradeRepository : IBaseRepository<Models.Upgrade>
    {
        Task<bool> HasBeenUpgradedFromV1();

        Task SetHasUpgradedFromV1(bool val);

        Task<bool> LegacyActivityBlocksUploaded();

        Task SetLegacyActivityBlocksUploaded(bool val);
    }
}
