using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SQLite;

namespace AlviVel.Mobile.Client.SqLite
{
	/// <summary>
	/// Each member returns a function, so no SQL runs until it is invoked with a connection.
	/// </summary>
	public static class SqLiteFunctions
	{
		// https://www.sqlite.org/pragma.html#pragma_user_version
		public static Func<SQLiteAsyncConnection, Task> SetUserVersion(int version) =>
			connection => connection.ExecuteAsync($"PRAGMA user_version = {version};");

		// https://www.sqlite.org/pragma.html#pragma_user_version
		public static Func<SQLiteAsyncConnection, Task<int>> GetUserVersion =>
			connection => connection.ExecuteScalarAsync<int>("PRAGMA user_version;");

		// https://dba.stackexchange.com/questions/65517/get-a-list-of-all-tables-in-sqlite-database
		// SELECT name FROM sqlite_master WHERE type = 'table';
		public static Func<SQLiteAsyncConnection, Task<List<TableName>>> GetAllTableNames =>
			connection => connection.QueryAsync<TableName>("SELECT name FROM sqlite_master WHERE type = 'table';");
	}

	/// <summary>
	/// Row type for the table-name query; the ORM fills Name from the result's name column.
	/// </summary>
	public class TableName
	{
		public string Name { get; set; }
	}
}
