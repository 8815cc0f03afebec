/*
 * Extracts a query of type T from an ITableQuery.
 */
namespace AlviVel.Common.Storage
{
    public interface ITableQueryExtractor<out T>
    {
        T ToQuery(ITableQuery tableQuery);
    }
}
