using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using NullGuard;
using AlviVel.Common.Client.SQLite;
using SQLite;

namespace AlviVel.Common.Client.SQLite
{
    public static class SqLiteFunctions
    {
        public static Func<SQLiteAsyncConnection, Task> SetUserVersion(int version)
        {
            return connection => connection.ExecuteAsync($"PRAGMA user_version = {version};");
        }

        public static Func<SQLiteAsyncConnection, Task<int>> GetUserVersion
        {
            get { return connection => connection.ExecuteScalarAsync<int>("PRAGMA user_version;");}
        }

        public static Func<SQLiteAsyncConnection, Task<List<TableName>>> GetAllTableNames
        {
            // Filters to type 'table', so indexes and views are not listed.
            get { return connection => connection.QueryAsync<TableName>("SELECT name FROM sqlite_master WHERE type = 'table';"); }
        }
    }

    /// <summary>
    /// Row type for GetAllTableNames. Each row's name column fills Name.
    /// </summary>
    public class TableName
    {
        public string Name { get; set; }
    }
}
