using System;
using AlviVel.Common.Shared.DataTransfer;

namespace AlviVel.Common.Storage.LiteDB
{
    /// <summary>
    /// Connection settings for a LiteDB database file.
    /// </summary>
    public sealed class LiteDbConnectionKey : ConnectionKey
    {
        private const string FileExtension = ".db";

        private readonly string _databaseName;

        /// <summary>
        /// The value is a LiteDB connection string for the file "databaseName.db", opened in shared
        /// mode so several repositories in this process can use the same file.
        /// </summary>
        public LiteDbConnectionKey(string databaseName, TimeSpan lockTimeout)
            : base($"Filename={databaseName ?? throw new ArgumentNullException(nameof(databaseName))}{FileExtension};Connection=shared")
        {
            _databaseName = databaseName;
            LockTimeout = lockTimeout;
        }

        public string DatabaseName
        {
            get { return _databaseName ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.String AlviVel.Common.Storage.LiteDB.LiteDbConnectionKey::DatabaseName()' is null."); }
        }

        public string FilePath
        {
            // The + operator binds tighter than ??, so the concatenation is never null and the
            // guard cannot fire. The database name "main" yields "main.db".
            get { return DatabaseName + FileExtension ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.String AlviVel.Common.Storage.LiteDB.LiteDbConnectionKey::FilePath()' is null."); }
        }
        public TimeSpan LockTimeout { get; }
    }
}
