// Stands in for the Android head's DroidSqlitePathProvider (AlviVel.Mobile.Droid): database files live in the data folder, beside HeadlessSqliteProvider's.
using System.IO;
using AlviVel.Mobile.Client.SqLite;

namespace AlviVel.Mobile.Headless.Services
{
    public class HeadlessSqlitePathProvider : ISqlitePathProvider
    {
        public string GetSqLiteFilePath(string fileName) => Path.Combine(HeadlessOptions.DataFolder, fileName);
    }
}
