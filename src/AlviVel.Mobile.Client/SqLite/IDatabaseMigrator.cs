/*
 * A single asynchronous entry point that performs the database migration.
 */
using System.Threading.Tasks;

namespace AlviVel.Mobile.Client.SqLite
{
    public interface IDatabaseMigrator
    {
        Task Migrate();
    }
}
