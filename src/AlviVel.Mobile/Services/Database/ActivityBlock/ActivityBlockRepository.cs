/*
 * Stores per-dog activity blocks in SQLite under a composite key of DataTime and DogId. The table
 * is created with hand-built SQL. Reads turn day or time bounds into plain DateTime values the
 * query provider can handle. Inserts and deletes run while holding the inherited Semaphore, which
 * is released in a finally block each time. Converted data series are checked against rows already
 * stored from the oldest incoming block onward, so that only new blocks are inserted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Mobile.Extensions;
using AlviVel.Mobile.Helpers;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Models.Extensions;
using AlviVel.Mobile.Services.TimeZoneProvider;
using SQLite;

namespace AlviVel.Mobile.Services.Database.ActivityBlock
{
    public class ActivityBlockRepository : BaseRepository<Models.ActivityBlock>, IActivityBlockRepository
    {
        private IActivityDataHelper _activityDataHelper;
        private ITimeZoneProvider _timeZoneProvider;
        private readonly ILogger _logger;

        public ActivityBlockRepository(ILogger logger,
            IActivityDataHelper activityDataHelper,
            ITimeZoneProvider timeZoneProvider,
            SQLiteAsyncConnection connection) : base(connection)
        {
            _logger = logger;
            _activityDataHelper = activityDataHelper;
            _timeZoneProvider = timeZoneProvider;
        }

        /// <summary>
        /// Builds the CREATE TABLE statement from the column map so that no Id column is created
        /// and the primary key is a composite. IF NOT EXISTS lets repeated calls leave an existing
        /// table as it is.
        /// </summary>
        public async Task CreateTableIfNotExist()
        {
            //Note : not using this.ColumnDictionary as we need to drop the creation of the Id column from the database
            var guidColumnType = SqliteTypeMapper.SqlType(typeof(Guid), true);
            // Both key columns, DogId and DataTime, take the type mapped with the second argument
            // set to true; the other columns use the default mapping.
            var dateTimePrimaryKeyColumnType = SqliteTypeMapper.SqlType(typeof(DateTime), true);
            var dateTimeColumnType = SqliteTypeMapper.SqlType(typeof(DateTime));
            var byteType = SqliteTypeMapper.SqlType(typeof(byte));
            var doubleType = SqliteTypeMapper.SqlType(typeof(double));
            var boolType = SqliteTypeMapper.SqlType(typeof(bool));
            // nameof keeps these column names in step with the model property names the ORM maps
            // on insert.
            var columns = new Dictionary<string, string>
            {
                {nameof(Models.ActivityBlock.CreatedAt), dateTimeColumnType},
                {nameof(Models.ActivityBlock.LastModified), dateTimeColumnType},
                {nameof(Models.ActivityBlock.ServerModified), dateTimeColumnType},
                {nameof(Models.ActivityBlock.DogId), guidColumnType},
                {nameof(Models.ActivityBlock.DataTime), dateTimePrimaryKeyColumnType},
                {nameof(Models.ActivityBlock.Effort), byteType},
                {nameof(Models.ActivityBlock.Resting), byteType},
                {nameof(Models.ActivityBlock.Walking), byteType},
                {nameof(Models.ActivityBlock.Playing), byteType},
                {nameof(Models.ActivityBlock.Running), byteType},
                {nameof(Models.ActivityBlock.FetchedByLocalDevice), boolType},
                {nameof(Models.ActivityBlock.Calories), doubleType}
            };
            var builder = new StringBuilder();
            builder.Append("CREATE TABLE IF NOT EXISTS ActivityBlock (");

            // The counter only decides whether to add a separator, so three columns give "A x, B
            // y, C z".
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

            //            Need to add the composite PK of DataTime+DogId
            builder.Append(", PRIMARY KEY (DataTime, DogId))");
            // The finished statement reads "CREATE TABLE IF NOT EXISTS ActivityBlock (CreatedAt
            // <type>, ..., Calories <type>, PRIMARY KEY (DataTime, DogId))".
            var sql = builder.ToString();
            await Connection.ExecuteAsync(sql);
        }

        public Task<int> Update(Models.ActivityBlock entity)
        {
            throw new NotImplementedException();
        }

        public Task<int> Delete(Models.ActivityBlock entity)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns every stored block for the dog, with no time bound.
        /// </summary>
        public async Task<List<Models.ActivityBlock>> FindActivityBlocksForDog(Guid dogId)
        {
            return await Get<List<Models.ActivityBlock>>(block => block.DogId.Equals(dogId));
        }

        /// <summary>
        /// Converts the calendar date into the UTC range that the dog's time zone gives for that
        /// day. It then keeps blocks with start &lt;= DataTime &lt; end, so a block exactly at the
        /// next local midnight belongs to the next day.
        /// </summary>
        public async Task<List<Models.ActivityBlock>> FindActivityBlocksForDog(Models.Dog dog, Date date)
        {
            var utcTimeStartOfDay = date.UtcTimeStartOfDay(dog.GetTimeZoneInfo(_timeZoneProvider, _logger));
            var utcTimeEndOfDay = date.UtcTimeEndOfDay(dog.GetTimeZoneInfo(_timeZoneProvider, _logger));

            var reflectableUtcTimeStartOfDay =
                utcTimeStartOfDay.ToDateTime(); // Sqlite-net pcl can't reflect Utctime.cs so need to convert to dateTime
            var reflectableUtcTimeEndOfDay = utcTimeEndOfDay.ToDateTime();
            return await Get<List<Models.ActivityBlock>>(block =>
                block.DogId.Equals(dog.Id) &&
                block.DataTimeDateTime >= reflectableUtcTimeStartOfDay &&
                block.DataTimeDateTime < reflectableUtcTimeEndOfDay);
        }

        /// <summary>
        /// Matches each block for the dog whose DataTime is at or after the given instant.
        /// InsertDataSeriesAsActivityBlocks uses it to load all stored blocks from the oldest
        /// incoming one onward.
        /// </summary>
        private async Task<List<Models.ActivityBlock>> FindActivityBlocksForDogExact(Guid dogId, UtcTime utcTime)
        {
            var reflectableUtcTime = utcTime.ToDateTime(); // Sqlite-net pcl can't reflect Utctime.cs so need to convert to dateTime
            return await Get<List<Models.ActivityBlock>>(block =>
                block.DogId.Equals(dogId) &&
                block.DataTimeDateTime >= reflectableUtcTime);
        }

        /// <summary>
        /// Selects blocks recorded by this device that were modified strictly after minUtcTime.
        /// There is no dog filter, so blocks for every dog are returned.
        /// </summary>
        public async Task<List<Models.ActivityBlock>> FindLocalActivityBlocks(UtcTime minUtcTime)
        {
            var reflectableMinUtcTime = minUtcTime.ToDateTime();
            return await Get<List<Models.ActivityBlock>>(block =>
                block.FetchedByLocalDevice &&
                block.LastModifiedDateTime > reflectableMinUtcTime);
        }

        /// <summary>
        /// Inserts the list as given while holding the semaphore. A SQLite error whose message
        /// mentions "constraint", such as a repeated DataTime and DogId pair, is rethrown as
        /// AlviVelDatabaseConstraintException with the original as the inner exception. Other
        /// SQLite errors propagate unchanged. On success the same list instance is returned.
        /// </summary>
        public async Task<List<Models.ActivityBlock>> InsertActivityBlocks(List<Models.ActivityBlock> activityBlocks)
        {
            try
            {
                await Semaphore.WaitAsync();
                await Connection.InsertAllAsync(activityBlocks);
                _logger.Log(LogEntry.Debug(this, $"Activity blocks inserted ({activityBlocks.Count})"));
            }
            catch (SQLiteException e)
            {
                if(e.Message != null && e.Message.ToLower().Contains("constraint"))
                    throw new AlviVelDatabaseConstraintException("Possible duplicate activity block insertion attempt", AlviVelException.ExternalCode.DatabaseActivityBlockConstraint, e);
                throw;
            }
            finally
            {
                Semaphore.Release();
            }

            return activityBlocks;
        }

        /// <summary>
        /// Converts data points to distinct blocks, drops any already stored for the dog, and
        /// inserts the rest in one call. It returns only the blocks it inserted, or an empty list
        /// when the conversion yields none.
        /// </summary>
        public async Task<List<Models.ActivityBlock>> InsertDataSeriesAsActivityBlocks(List<Models.DataPoint> dataSeries, Guid dogId)
        {
            var result = new List<Models.ActivityBlock>();
            try
            {
                await Semaphore.WaitAsync();

                _logger.Log(LogEntry.Debug(this, "Inserting DataSeries as ActivityBlocks to local database"));

                var distinctBlocksToInsert = _activityDataHelper.ConvertListOfDatapointsToDistinctActivityBlocks(dataSeries, dogId, true);
                _logger.Log(LogEntry.Debug(this, $"{distinctBlocksToInsert?.Count()} ActivityBlocks converted from DataSeries"));
                _logger.Log(LogEntry.Debug(this, $"{distinctBlocksToInsert?.Count()} ActivityBlocks combined"));

                // This early return still passes through finally, so the semaphore is released.
                if (!distinctBlocksToInsert.Any())
                    return result;

                // find the oldest block to insert, then find all newer than that in the local db
                var oldest = distinctBlocksToInsert.OrderBy(d => d.DataTime).First();
                var blocksInDb = await FindActivityBlocksForDogExact(dogId, oldest.DataTime);
                blocksInDb = blocksInDb ?? new List<Models.ActivityBlock>();
                _logger.Log(LogEntry.Debug(this, $"{blocksInDb.Count} ActivityBlocks found in db since {oldest.DataTime}"));

                // remove any blocks from the distinctBlocksToInsert if they are already in the db
                var uniqueBlocks = _activityDataHelper.DistinctActivityBlocks(blocksInDb, distinctBlocksToInsert);

                // using InsertAll will run as a transaction so if any fail, none wil be inserted
                var rowsInserted = await Connection.InsertAllAsync(uniqueBlocks);
                _logger.Log(LogEntry.Debug(this, $"Inserted {rowsInserted} ActivityBlocks to local database"));

                // For example, 12 converted blocks with 9 unique ones logs 3 duplicates.
                _logger.Log(LogEntry.Debug(this, $"There were {distinctBlocksToInsert.Count()-uniqueBlocks.Count()} duplicates detected"));
                result = uniqueBlocks.ToList();
            }
            finally
            {
                Semaphore.Release();
            }

            return result;
        }

        /// <summary>
        /// Removes every stored block for the dog at or after the earliest DataTime in the series.
        /// Points from 08:00 to 09:00 delete everything from 08:00 onward, including blocks later
        /// than 09:00.
        /// </summary>
        public async Task DeleteFromEarliestDataTime(List<Models.DataPoint> dataSeries, Guid dogId)
        {
            try
            {
                await Semaphore.WaitAsync();
                var earliestDataTime = dataSeries.Min(dp => dp.DataTime);
                _logger.Log(LogEntry.Debug(this, "Deleting any data newer than " + earliestDataTime.ToString("yyyy/MM/dd HH:mm:ss K") + " for this dog"));
                var sqlStatement = "DELETE FROM ActivityBlock WHERE DogId = ? AND DataTime >= ?";
                // The arguments bind in order to the two ? placeholders: DogId as its string form
                // and the earliest time as a DateTime.
                var result = await Connection.ExecuteAsync(sqlStatement, dogId.ToString(), earliestDataTime.ToDateTime());
                _logger.Log(LogEntry.Debug(this, $"Deleted {result} ActivityBlock rows from local database"));
            }
            finally
            {
                Semaphore.Release();
            }
        }

        /// <summary>
        /// Clears the whole table for all dogs inside one transaction. Locally recorded blocks not
        /// yet uploaded are lost.
        /// </summary>
        public async Task DeleteActivityBlocks()
        {
            try
            {
                await Semaphore.WaitAsync();
                await Connection.RunInTransactionAsync(transaction =>
                {
                    _logger.Log(LogEntry.Debug(this, $"Begin delete all activity blocks, ensure that local items have been uploaded first!"));
                    var total = transaction.DeleteAll<Models.ActivityBlock>();
                    _logger.Log(LogEntry.Debug(this, $"End delete all output: {total}"));
                });
            }
            finally
            {
                Semaphore.Release();
            }
        }
    }
}
