/*
 * Keeps upgrade flags in a table that this repository treats as a single row: each reader and
 * writer uses the first row returned by the base Get. Readers return false when no row exists.
 * Writers update that row or insert a new one.
 */
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using AlviVel.Mobile.Models;
using SQLite;

namespace AlviVel.Mobile.Services.Database.Upgrade
{
    public class UpgradeRepository : BaseRepository<AlviVel.Mobile.Models.Upgrade>, IUpgradeRepository
    {
        public UpgradeRepository(SQLiteAsyncConnection connection) : base(connection)
        {
        }

        public async Task<bool> HasBeenUpgradedFromV1()
        {
            var result = false;

            var upgrade = (await Get()).FirstOrDefault();

            if (upgrade != null)
            {
                result = upgrade.HasUpgradedFromV1;
            }

            return result;
		}

        public async Task SetHasUpgradedFromV1(bool val)
        {
            // If no row exists, the inserted row sets only HasUpgradedFromV1 and leaves
            // LegacyActivityBlocksUploaded at the model's default until its own setter runs.
            var upgrade = (await Get()).FirstOrDefault();

            if (upgrade != null)
            {
                upgrade.HasUpgradedFromV1 = val;
                await Update(upgrade);
            }
            else
            {
                var newUpgrade = new AlviVel.Mobile.Models.Upgrade { HasUpgradedFromV1 = val };
                await Insert(newUpgrade);
            }
        }

		public async Task<bool> LegacyActivityBlocksUploaded()
        {
            var result = false;

            var upgrade = (await Get()).FirstOrDefault();

            if (upgrade != null)
            {
                result = upgrade.LegacyActivityBlocksUploaded;
            }

            return result;
		}

        public async Task SetLegacyActivityBlocksUploaded(bool val)
        {
            // This follows the same pattern as SetHasUpgradedFromV1: an inserted row carries only
            // this flag, and a later SetHasUpgradedFromV1 then updates that row instead of adding
            // a second one.
            var upgrade = (await Get()).FirstOrDefault();

            if (upgrade != null)
            {
                upgrade.LegacyActivityBlocksUploaded = val;
                await Update(upgrade);
            }
            else
            {
                var newUpgrade = new AlviVel.Mobile.Models.Upgrade { LegacyActivityBlocksUploaded = val };
                await Insert(newUpgrade);
            }
        }
    }
}
