/*
 * Supplies connection keys for tests: a shared key named "Test", and LiteDB keys whose database
 * file sits in the system temp directory.
 */
using System;
using System.IO;
using AlviVel.Common.DataGeneration.Factories.Time;
using AlviVel.Common.Storage.LiteDB;
using static System.IO.Path;

namespace AlviVel.Common.DataGeneration.Factories.DataTransfer
{
    public class ConnectionKeyFactory {
        /// <summary>
        /// A single static instance that every caller shares; it is created once with the class.
        /// </summary>
        public static Shared.DataTransfer.ConnectionKey Test = Shared.DataTransfer.ConnectionKey.From("Test");

        public struct LiteDb {

            /// <summary>
            /// Joins the temp path with databaseName, so passing the same name twice points both
            /// keys at the same database file.
            /// </summary>
            public static LiteDbConnectionKey ForTempDirectory(string databaseName, TimeSpan lockout) {

                return new LiteDbConnectionKey(Combine(GetTempPath(),databaseName), lockout);
        }
        }

    }
}
