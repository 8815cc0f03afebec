/*
 * Turns an SQLite file name into a full path in the Personal special folder by joining the name to
 * that folder unchanged.
 */
using System;
using System.IO;
using AlviVel.Mobile.Client.SqLite;

namespace AlviVel.Mobile.Droid.Services.Database
{
    public class DroidSqlitePathProvider : ISqlitePathProvider
    {
        public string GetSqLiteFilePath(string fileName)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), fileName);
        }
    }
}
