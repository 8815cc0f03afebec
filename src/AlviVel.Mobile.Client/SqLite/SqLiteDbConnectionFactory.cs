/*
 * Checks a database file path once, at construction, and then opens a new SQLite async connection
 * to that file on each request. Callers own each returned connection and must close it themselves.
 */
using AlviVel.Common.Extensions;
using SQLite;
using System;
using System.IO;

namespace AlviVel.Mobile.Client.SqLite
{
    public class SqLiteDbConnectionFactory : ISqLiteConnectionFactory
    {

        public SqLiteDbConnectionFactory(string databaseFilePath)
        {
            ValidatePath(databaseFilePath);

            DbFilePath = databaseFilePath;
            
        }

        private static void ValidatePath(string databaseFilePath)
        {
            databaseFilePath.ThrowIfEmpty();

            // Only the parent directory has to exist, so a path to a file that is not there yet is
            // still accepted.
            if (!Directory.Exists(Path.GetDirectoryName(databaseFilePath)))
                throw new ArgumentException("Path is for non existent directory");

        }

        public string DbFilePath { get; }

        public SQLiteAsyncConnection CreateAsyncConnection()
        {
            // The true argument is sqlite-net's storeDateTimeAsTicks flag, so DateTime values are
            // stored as ticks.
            return new SQLiteAsyncConnection(DbFilePath, true);
        }
    }

}
