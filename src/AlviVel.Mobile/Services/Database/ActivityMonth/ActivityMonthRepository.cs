/*
 * Stores per-dog monthly activity totals in an ActivityMonth table whose primary key is the pair
 * (Date, DogId). CreateTableIfNotExist must run before the other calls, because the table is built
 * here from raw SQL rather than by the base repository. Writes go through
 * InsertOrUpdateActivityMonths, which holds the base repository's Semaphore and runs the whole
 * batch in one transaction. FindActivityMonthsForDog reads through the base Get, and Update and
 * Delete are not usable for this table and throw.
 */
namespace AlviVel.Mobile.Services.Database.ActivityMonth
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Linq;
    using System.Text;

    using AlviVel.Common.Logging;

    using SQLite;

    public class ActivityMonthRepository : BaseRepository<Models.ActivityMonth>, IActivityMonthRepository
    {
        private readonly ILogger _logger;

        public ActivityMonthRepository(ILogger logger, SQLiteAsyncConnection connection)
            : base(connection)
        {
            _logger = logger;
        }

        public async Task CreateTableIfNotExist()
        {
            // lazy table creation since we are a compound primary key
            var storeDateAsLong = true;
            // Each column type comes from SqliteTypeMapper, and storeDateAsLong is passed to all
            // four calls so every DateTime column is mapped the same way.
            var GUID = SqliteTypeMapper.SqlType(typeof(Guid), true, 0, true);
            var date = SqliteTypeMapper.SqlType(typeof(DateTime), true, 0, storeDateAsLong);
            var longdate = SqliteTypeMapper.SqlType(typeof(DateTime), false, 0, storeDateAsLong);
            var isInt = SqliteTypeMapper.SqlType(typeof(int), false, 0, storeDateAsLong);

            // The keys are the model's property names taken through nameof, so renaming a property
            // renames its column. Date and DogId must stay in this list because the PRIMARY KEY
            // clause below names them literally.
            Dictionary<string, string> fields = new Dictionary<string, string>
                {
                    { nameof(Models.ActivityMonth.CreatedAt), longdate },
                    { nameof(Models.ActivityMonth.LastModified), longdate },
                    { nameof(Models.ActivityMonth.ServerModified), longdate },

                    { nameof(Models.ActivityMonth.DogId), GUID },
                    { nameof(Models.ActivityMonth.Date), date },
                    { nameof(Models.ActivityMonth.Blocks), isInt },
                    { nameof(Models.ActivityMonth.UserGoalsMet), isInt },
                    { nameof(Models.ActivityMonth.RecommendedGoalsMet), isInt },
                };

            var queryBuilder = new StringBuilder();

            queryBuilder.Append("CREATE TABLE IF NOT EXISTS ActivityMonth (");

            // A comma goes before every field except the first, giving for example "CREATE TABLE
            // IF NOT EXISTS ActivityMonth (CreatedAt <type>, LastModified <type>, ...,
            // RecommendedGoalsMet <type>, PRIMARY KEY (Date, DogId))".
            var firstFieldAdded = false;

            foreach (var fieldName in fields.Keys)
            {
                var fieldSqlType = fields[fieldName];

                if (firstFieldAdded)
                {
                    queryBuilder.Append(", ");
                }

                queryBuilder.Append(fieldName + " " + fieldSqlType);
                firstFieldAdded = true;
            }

            // This closes both the key clause and the column list. The leading comma is correct
            // because at least one field is always appended before it.
            queryBuilder.Append(", PRIMARY KEY (Date, DogId))");

            var query = queryBuilder.ToString();

            await Connection.ExecuteAsync(query).ConfigureAwait(false);
        }

        /// <summary>
        /// Callers must write through InsertOrUpdateActivityMonths instead, since this method
        /// always throws.
        /// </summary>
        public Task<int> Update(Models.ActivityMonth entity)
        {
            throw new NotImplementedException("Composite primary key requires this method to be overridden with custom SQL");
        }

        public Task<int> Delete(Models.ActivityMonth entity)
        {
            throw new NotImplementedException("Composite primary key requires this method to be overridden with custom SQL");
        }

        public async Task<List<Models.ActivityMonth>> FindActivityMonthsForDog(Guid dogId)
        {
            return await Get<List<Models.ActivityMonth>>(day => day.DogId == dogId, null).ConfigureAwait(false);
        }

        public async Task<List<Models.ActivityMonth>> InsertOrUpdateActivityMonths(List<Models.ActivityMonth> activityMonths)
        {
            try
            {
                // The Semaphore is taken before the transaction and released in finally, so no
                // other write that waits on the same Semaphore can interleave with this batch.
                await Semaphore.WaitAsync().ConfigureAwait(false);

                bool success = true;

                // success is set inside the callback and read only after the awaited transaction
                // has finished.
                await Connection.RunInTransactionAsync(connection =>
                {
                    try
                    {
                        foreach (var activityMonth in activityMonths)
                        {
                            // insert or update the record
                            var updateSql = $"UPDATE ActivityMonth SET Blocks = ?, UserGoalsMet = ?, RecommendedGoalsMet = ?, CreatedAt = ?, LastModified = ?, ServerModified = ? WHERE DogId = ? AND Date = ?";
                            // The match is on DogId and Date, which together form the composite
                            // key. Execute returns the number of rows changed, so 0 means no row
                            // exists yet for that month. Values are bound in the same order as the
                            // ? placeholders.
                            var result = connection.Execute(updateSql, activityMonth.Blocks, activityMonth.UserGoalsMet, activityMonth.RecommendedGoalsMet, activityMonth.CreatedAtDateTime, activityMonth.LastModifiedDateTime, activityMonth.ServerModifiedDateTime, activityMonth.DogId, activityMonth.DateDateTime);
                            if (result == 0)
                            {
                                // The insert happens only after a zero-row update, so an existing
                                // month is overwritten instead of causing a primary key conflict.
                                result = connection.Insert(activityMonth);
                            }

                            // ran out of rows
                            if (result == 0)
                            {
                                // A failed row does not stop the loop: later months are still
                                // written, and the whole call fails after the transaction ends.
                                success = false;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Database.Insert throws an exception if the primary key already exists. Sqlite-net forces commit and breaks advanced
                        // database transactions like ours. Let's catch the exception and roll back
                        _logger.Log(LogEntry.Error(this, LogData.Create(ex, "Error inserting or updating activity months for dog")));
                        // Rolling back here discards the rows already written in this batch before
                        // the exception is swallowed.
                        connection.Rollback();
                        success = false;
                    }
                }).ConfigureAwait(false);

                if (!success)
                {
                    // This covers both a zero-row insert and a caught exception. It is thrown
                    // inside try, so finally still releases the Semaphore.
                    throw new AlviVelDatabaseException("No rows affected when trying to insert or update activity months", AlviVelException.ExternalCode.InsertOrUpdateActivityMonthsFailure);
                }
            }
            finally
            {
                Semaphore.Release();
            }

            // Returns the caller's own list; nothing is reloaded from the database.
            return activityMonths;
        }
    }
}
