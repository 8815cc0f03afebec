/*
 * Checks a SQLite database file path once, when the factory is constructed. It then opens new
 * asynchronous connections on that path, which store DateTime values as ticks.
 */
using System;
using System.IO;
using AlviVel.Common.Extensions;
using SQLite;

namespace AlviVel.Common.Client.SQLite;

public class SqLiteDbConnectionFactory : ISqLiteConnectionFactory
{
    private readonly string? _databaseFilePath;
    public string DbFilePath => _databaseFilePath ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.String AlviVel.Common.Client.SQLite.SqLiteDbConnectionFactory::DbFilePath()' is null.");

    public SqLiteDbConnectionFactory(string databaseFilePath)
    {
        if (databaseFilePath is null)
        {
            throw new ArgumentNullException(nameof(databaseFilePath), "[NullGuard] databaseFilePath is null.");
        }
        databaseFilePath.ThrowIfEmpty();
        // Path.GetDirectoryName("app.db") returns an empty string, which Directory.Exists reports
        // as missing. So a bare file name is rejected and the path must name an existing folder,
        // although the file itself need not exist yet.
        if (!Directory.Exists(Path.GetDirectoryName(databaseFilePath)))
        {
            throw new ArgumentException("Path is for non existent directory");
        }
        _databaseFilePath = databaseFilePath;
    }

    /// <summary>
    /// Each call constructs a new connection object rather than reusing an earlier one.
    /// </summary>
    public SQLiteAsyncConnection CreateAsyncConnection() =>
        new SQLiteAsyncConnection(DbFilePath, storeDateTimeAsTicks: true) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'SQLite.SQLiteAsyncConnection AlviVel.Common.Client.SQLite.SqLiteDbConnectionFactory::CreateAsyncConnection()' is null.");
}
