namespace AlviVel.Common.Storage
{
    /// <summary>
    /// Represents a type of querying, by partition, rows, and insight.
    /// </summary>
    public interface ITableQuery
    {
        /// <summary>
        /// Gets the full query string.
        /// </summary>
        string FullQuery { get; }

        /// <summary>
        /// Gets the name of the table.
        /// </summary>
        string TableName { get; }

        /// <summary>
        /// Gets the partition key.
        /// </summary>
        string PartitionKey { get; }

        /// <summary>
        /// Gets the row key.
        /// </summary>
        string RowKey { get; }
    }
}
