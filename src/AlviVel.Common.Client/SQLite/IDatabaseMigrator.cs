using System.Threading.Tasks;

namespace AlviVel.Common.Client.SQLite
{
    /// <summary>
    /// Expected to move the database to the version Ready stands for.
    /// </summary>
    public interface IDatabaseMigrator
    {
        /// <summary>
        /// Migrate a db to the latest version.
        /// </summary>
        Task Migrate();
    }
}
