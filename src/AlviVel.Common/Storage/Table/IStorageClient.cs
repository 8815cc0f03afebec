/*
 * Returns an ITable for a given table name.
 */
namespace AlviVel.Common.Storage.Table
{
    public interface IStorageClient
    {
        ITable GetTable(string tableName);
    }
}
