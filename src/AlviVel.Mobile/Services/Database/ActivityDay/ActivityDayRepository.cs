/*
 * Stores daily activity summaries per dog in SQLite under a composite key of Date and DogId. The
 * table is built with hand-written SQL, and date-range reads convert Date values to DateTime for
 * the query provider. The bulk save imitates an upsert inside one transaction while holding the
 * inherited Semaphore.
 */
#region

using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Mobile.Extensions;
using AlviVel.Mobile.Models;
using SQLite;

#endregion

namespace AlviVel.Mobile.Services.Database.ActivityDay
{
    public class ActivityDayRepository : BaseRepository<Models.ActivityDay>, IActivityDayRepository
    {
        private readonly ILogger _logger;

        public ActivityDayRepository(ILogger logger, SQLiteAsyncConnection connection) : base(connection)
        {
            _logger = logger;
        }

        /// <summary>
        /// Joins the columns with commas and then appends a composite PRIMARY KEY (Date, DogId). IF
        /// NOT EXISTS leaves an existing table and its schema unchanged.
        /// </summary>
        public async Task CreateTableIfNotExist()
        {
            //Note : not using this.ColumnDictionary as we need to drop the creation of the Id column from the database
            var guidColumnType = SqliteTypeMapper.SqlType(typeof(Guid), true);
            // Date uses the DateTime type mapped with the key flag, as DogId does.
            var datePrimaryKeyColumnType = SqliteTypeMapper.SqlType(typeof(DateTime), true);
            var dateTimeColumnType = SqliteTypeMapper.SqlType(typeof(DateTime));
            var intColumnType = SqliteTypeMapper.SqlType(typeof(int));
            var doubleColumnType = SqliteTypeMapper.SqlType(typeof(double));
            // These names are literal strings, so they have to be kept in step with the model's
            // mapped property names by hand.
            var columns = new Dictionary<string, string>
            {
                {"CreatedAt", dateTimeColumnType},
                {"LastModified", dateTimeColumnType},
                {"ServerModified", dateTimeColumnType},
                {"DogId", guidColumnType},
                {"Date", datePrimaryKeyColumnType},
                {"Blocks", intColumnType},
                {"AggregatedEffort", doubleColumnType},
                {"TotalWalkMinutes", intColumnType},
                {"TotalRunMinutes", intColumnType},
                {"TotalPlayMinutes", intColumnType},
                {"TotalRestMinutes", intColumnType},
                {"TotalPotteringMinutes", intColumnType},
                {"TotalDistance", doubleColumnType},
                {"TotalCalories", intColumnType},
                {"TotalSteps", intColumnType},
                {"WeightKg", doubleColumnType},
                {"UserGoal", intColumnType},
                {"RecommendedGoal", intColumnType}
            };
            var builder = new StringBuilder();
            builder.Append("CREATE TABLE IF NOT EXISTS ActivityDay (");

            var currentItemInList = 0;
            foreach (var key in columns.Keys)
            {
                var value = columns[key];

                if (currentItemInList > 0)
                    builder.Append(", ");
                builder.Append(key);
                builder.Append(" ");
                builder.Append(value);
                currentItemInList++;
            }
//            Adding PK for the table
            builder.Append(", PRIMARY KEY (Date, DogId))");
            var sql = builder.ToString();
            await Connection.ExecuteAsync(sql);
        }

        public Task<int> Update(Models.ActivityDay entity)
        {
            throw new NotImplementedException("Composite primary key requires this method to be overridden with custom SQL");
        }

        public Task<int> Delete(Models.ActivityDay entity)
        {
            throw new NotImplementedException("Composite primary key requires this method to be overridden with custom SQL");
        }

        /// <summary>
        /// Returns every stored day for the dog, with no date bound.
        /// </summary>
        public async Task<List<Models.ActivityDay>> FindActivityDaysForDog(Guid dogId)
        {
            return await Get<List<Models.ActivityDay>>(day => day.DogId.Equals(dogId));
        }

        /// <summary>
        /// The range is half-open, with startDate included and endDate excluded: asking for the 1st
        /// to the 8th returns the 1st through the 7th.
        /// </summary>
        public async Task<List<Models.ActivityDay>> FindActivityDaysForDog(Guid dogId, Date startDate, Date endDate)
        {
            var reflectableDateRequested = startDate.ToDateTime(); // Sqlite-net pcl can't reflect Dateformat.cs so need to convert to dateTime
            var reflectableMaxRequested = endDate.ToDateTime();
            return await Get<List<Models.ActivityDay>>(day =>
                day.DogId.Equals(dogId) &&
                day.DateDateTime >= reflectableDateRequested &&
                day.DateDateTime < reflectableMaxRequested);
        }

        /// <summary>
        /// Writes each day by trying an UPDATE keyed on DogId and Date, and inserts only when no
        /// row matched, all within one transaction. An exception inside the loop is logged and the
        /// transaction rolled back. AlviVelDatabaseException is then thrown if that happened or if
        /// any day affected zero rows. On success the same list is returned.
        /// </summary>
        public async Task<List<Models.ActivityDay>> InsertOrUpdateActivityDays(List<Models.ActivityDay> activityDays)
        {
            try
            {
//                Can't do upsert with composite pk tables (only in later version of sqlite) so working around this
                await Semaphore.WaitAsync();
                // The callback sets this flag, and it is read after RunInTransactionAsync
                // completes.
                var success = true;
                await Connection.RunInTransactionAsync(connection =>
                {
                    try
                    {
                        foreach (var expected in activityDays)
                        {
                            // The 18 arguments bind in order to the 18 placeholders: the 16 SET
                            // columns, then DogId and the Date key as a DateTime.
                            var result = connection.Execute(
                                    "UPDATE ActivityDay SET " +
                                    "Blocks = ?, AggregatedEffort = ?, " +
                                    "TotalWalkMinutes = ?, TotalRunMinutes = ?, " +
                                    "TotalPlayMinutes = ?, TotalRestMinutes = ?, " +
                                    "TotalPotteringMinutes = ?, TotalCalories = ?, " +
                                    "TotalDistance = ?, TotalSteps = ?, WeightKg = ?, " +
                                    "UserGoal = ?, RecommendedGoal = ?, CreatedAt = ?, " +
                                    "LastModified = ?, ServerModified = ? " +
                                    "WHERE DogId = ? AND Date = ?"
                                    , expected.Blocks,
                                    expected.AggregatedEffort, expected.TotalWalkMinutes, expected.TotalRunMinutes,
                                    expected.TotalPlayMinutes, expected.TotalRestMinutes, expected.TotalPotteringMinutes,
                                    expected.TotalCalories, expected.TotalDistance, expected.TotalSteps,
                                    expected.WeightKg, expected.UserGoal, expected.RecommendedGoal,
                                    expected.CreatedAtDateTime, expected.LastModifiedDateTime,
                                    expected.ServerModifiedDateTime,
                                    expected.DogId, expected.DateDateTime
                                );
                            // Zero updated rows means no stored day has this key, so the row is
                            // inserted. Saving an existing day again updates it, while a new day
                            // falls through to Insert.
                            if (result == 0)
                                result = connection.Insert(expected);
                            // If Insert also affects zero rows, the batch is marked failed. The
                            // loop still continues with the remaining days, and the failure is
                            // raised after the transaction ends.
                            if (result == 0)
                                success = false;
                        }
                    }
                    catch (Exception e)
                    {
                        _logger.Log(LogEntry.Error(this, LogData.Create(e, "Error inserting or updating activity days for dog")));
                        // The exception is logged and swallowed so the callback returns normally.
                        // The failure surfaces below as AlviVelDatabaseException.
                        connection.Rollback();
                        success = false;
                    }
                });
                // Thrown after the transaction for both the rolled-back case and the zero-row
                // case; finally still releases the semaphore.
                if (!success)
                    throw new AlviVelDatabaseException("No rows affected when trying to insert or update activity days",
                        AlviVelException.ExternalCode.InsertOrUpdateActivityDaysFailure);
            }
            finally
            {
                Semaphore.Release();
            }

            return activityDays;
        }
    }
}
