/*
 * Keeps upgrade flags in a table treated as a single row: readers and writers use only the first
 * row the base Get returns. A missing row reads as false for either flag. Each setter updates that
 * row or, when none exists, inserts a new one with only its own flag assigned.
 */
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.Models;
using SQLite;

namespace AlviVel.Mobile.DataAccess.Database.Upgrade
{
    public class UpgradeRepository : BaseRepository<AlviVel.Mobile.Models.Upgrade>, IUpgradeRepository
    {
        public UpgradeRepository(SQLiteAsyncConnection connection) : base(connection)
        {
        }

        /// <summary>
        /// For example, an empty table gives false, and so does a first row whose flag is false;
        /// any rows after the first are ignored.
        /// </summary>
        public async Task<bool> HasBeenUpgradedFromV1()
        {
            bool result = false;
            var row = await Get();
            var upgrade = row.FirstOrDefault();
            if (upgrade != null)
                result = upgrade.HasUpgradedFromV1;
            return result;
        }

        public async Task SetHasUpgradedFromV1(bool val)
        {
            var row = await Get();
            var upgrade = row.FirstOrDefault();
            if (upgrade != null)
            {
                upgrade.HasUpgradedFromV1 = val;
                await Update(upgrade);
            }
            else
            {
                // The other flag on this new row is not assigned here, so it keeps whatever value
                // the model gives it on construction.
                var newRow = new AlviVel.Mobile.Models.Upgrade { HasUpgradedFromV1 = val };
                await Insert(newRow);
            }
        }

        public async Task<bool> LegacyActivityBlocksUploaded()
        {
            bool result = false;
            var row = await Get();
            var upgrade = row.FirstOrDefault();
            if (upgrade != null)
                result = upgrade.LegacyActivityBlocksUploaded;
            return result;
        }

        public async Task SetLegacyActivityBlocksUploaded(bool val)
        {
            var row = await Get();
            var upgrade = row.FirstOrDefault();
            if (upgrade != null)
            {
                upgrade.LegacyActivityBlocksUploaded = val;
                await Update(upgrade);
            }
            else
            {
                var newRow = new AlviVel.Mobile.Models.Upgrade { LegacyActivityBlocksUploaded = val };
                await Insert(newRow);
            }
        }
    }
}
