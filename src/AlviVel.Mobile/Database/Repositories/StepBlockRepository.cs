using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Linq.Expressions;
using System.Threading.Tasks;
using AlviVel.Mobile.Database.Models;
using AlviVel.Mobile.Models;
using AlviVel.Common.Legacy.Domain;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Logging;
using AlviVel.Mobile.Services.TimeZoneProvider;
using AlviVel.Mobile.Services.Database;
using AlviVel.Common.Time;
using AlviVel.Mobile.Models.Extensions;
using AlviVel.Mobile;

namespace AlviVel.Mobile.Database.Repositories
{

    /// <summary>
    /// The Repository for the StepBlock storage model
    /// </summary>
    public class StepBlockRepository : BaseRepository<StepBlockModel>, IStepBlockRepository
    {
        private readonly ILogger _logger;
        private readonly ITimeZoneProvider _timeZoneProvider;
        private readonly ITimeNow _timeNow;
		private readonly IMap _mapper;

		/// <summary>
		/// The step block repository constructor
		/// </summary>
		/// <param name="logger">Logger injection</param>
		/// <param name="timeZoneProvider">Time zone provider injection</param>
		/// <param name="timeNow">Time now provider injection</param>
		/// <param name="connection">The SQLiteAsyncConnection to the database</param>
		/// <param name="mapper">Mapping injection</param>
		public StepBlockRepository(
            ILogger logger, 
            ITimeZoneProvider timeZoneProvider, 
            ITimeNow timeNow,
            SQLite.SQLiteAsyncConnection connection,
            IMap mapper) 
            : base (connection)
        {
            _logger = logger;
            _timeZoneProvider = timeZoneProvider;
            _timeNow = timeNow;
			_mapper = mapper;
        }


        /// <summary>
        /// Creates the step block table if it doesn't already exist.
        /// </summary>
        /// <returns></returns>
        public async Task CreateTableIfNotExist()
        {
            /// Define the field names and types of the step block storage representation.
            var stepBlockStringType = SqliteTypeMapper.SqlType(typeof(Guid), true, 0, true);
            var dateTimeType = SqliteTypeMapper.SqlType(typeof(DateTime), true, 0, true);
            var dateTimeNotUniqueType = SqliteTypeMapper.SqlType(typeof(DateTime), false, 0, true);
            var guidType = SqliteTypeMapper.SqlType(typeof(Guid), false, 0, true);
            var boolType = SqliteTypeMapper.SqlType(typeof(bool), false, 0, true);
            var intType = SqliteTypeMapper.SqlType(typeof(int), true, 0, true);
            var fieldTypeDict = new Dictionary<string, string>
            {
                { "CreatedAt",                      dateTimeNotUniqueType },
                { "DogId",                          stepBlockStringType },
                { "DataTime",                       dateTimeType },
                { "CumulativeStepCount",            intType },
                { "SecondsSinceEpoch",              intType },
                { "FetchedByLocalDevice",           boolType },
                { "MonitorId",                      guidType },
                { "ServerTimestamp",                dateTimeNotUniqueType },
            };
            /// Compose the statement for the StepBlock table
            var sqlStatement = new StringBuilder();
            sqlStatement.Append($"CREATE TABLE IF NOT EXISTS StepBlock (");

            var i = 0;
            // Columns are emitted in the dictionary's insertion order, joined by ", " with no
            // leading separator before the first field.
            foreach (var fieldName in fieldTypeDict.Keys)
            {
                var fieldType = fieldTypeDict[fieldName];
                if (i > 0)
                {
                    sqlStatement.Append(", ");
                }
                sqlStatement.Append($"{fieldName} {fieldType}");
                ++i;
            }
            /// NOTE: A step block is identified by its block time together with its dog
            sqlStatement.Append($", PRIMARY KEY (DataTime, DogId)");
            sqlStatement.Append($")");
            var createStatement = sqlStatement.ToString();

            await Connection.ExecuteAsync(createStatement);
        }

        /// <summary>
        /// Find all the step blocks for a particular dog.
        /// </summary>
        /// <param name="dogId"></param>
        /// <returns></returns>
        public async Task<List<StepBlock>> FindStepBlocksForDog(Guid dogId)
        {
            var results = await Get<UtcTime>(block => block.DogId == dogId);
            return _mapper.MapTo<List<StepBlock>>(results);
        }

		/// <summary>
		/// Find the step blocks for a particular Dog
		/// </summary>
		/// <param name="dog">The dog</param>
		/// <param name="date">The date</param>
		/// <returns></returns>
		public async Task<List<StepBlock>> FindStepBlocksForDog(Dog dog, Common.Time.Date date)
        {
            // Day boundaries come from the dog's own time zone, so the same date covers a
            // different UTC span for dogs in different zones.
            var utcTimeStartOfDay = date.UtcTimeStartOfDay(dog.GetTimeZoneInfo(_timeZoneProvider, _logger));
            var utcTimeEndOfDay = date.UtcTimeEndOfDay(dog.GetTimeZoneInfo(_timeZoneProvider, _logger));
            /// Convert the start and end of day to DateTime values, which the SQLite library can use in the query expression.
            var utcMinDateTime = utcTimeStartOfDay.ToDateTime();
            var utcMaxDateTime = utcTimeEndOfDay.ToDateTime();
            // The day window is half-open: a block exactly at the end of the local day belongs to
            // the next day, so adjacent days never return the same block.
            var results = await base.Get(block => block.DogId == dog.Id && block.DataTimeDateTime >= utcMinDateTime && block.DataTimeDateTime < utcMaxDateTime);
            return _mapper.MapTo<List<StepBlock>>(results);
        }

        /// <summary>
        /// Persist step blocks with optional flag for local or otherwise
        /// </summary>
        /// <param name="stepBlocks">The step blocks</param>
        /// <param name="fetchedByLocalDevice">If flagged as local device</param>
        /// <returns></returns>
        public async Task<List<StepBlock>> InsertStepBlocks(List<StepBlock> stepBlocks, bool fetchedByLocalDevice)
        {
            var stepBlockModels = _mapper.MapTo<List<StepBlockModel>>(stepBlocks);
            // Only locally fetched blocks get a creation time and the local flag; other blocks
            // keep whatever CreatedAt the mapper produced, so they stay out of
            // FindLocalStepBlocks.
            if (fetchedByLocalDevice)
            {
                var timeNow = _timeNow.UtcNow;
                /// NOTE: Returns the same list as stepBlockModels (step blocks fetched by the application)
                stepBlockModels = stepBlockModels.Select(sbm =>
                {
                    sbm.FetchedByLocalDevice = fetchedByLocalDevice;
                    sbm.CreatedAt = timeNow;
                    return sbm;
                }).ToList();
            }

            try
            {
                // The wait sits inside the try, so the finally releases the shared semaphore even
                // when the wait or the insert throws.
                await BaseRepository.Semaphore.WaitAsync();
                // All blocks go in one transaction, so a single duplicate rolls back the whole
                // batch.
                await Connection.InsertAllAsync(stepBlockModels, true);
                _logger.Log(LogEntry.Debug(this, $"Step blocks inserted ({stepBlocks.Count})"));
            }
            catch (SQLite.SQLiteException e)
            {
                /// NOTE: A constraint violation indicates an attempt to insert an already stored step block
                if (e.Message != null && e.Message.ToLower().Contains("constraint"))
                {
                    throw new AlviVelDatabaseConstraintException(
                        "Possible duplicate step block insertion attempt",
                        AlviVelException.ExternalCode.DatabaseStepBlockConstraint,
                        e
                    );
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                BaseRepository.Semaphore.Release();
            }

            // Returns the caller's input list, not the mapped models.
            return stepBlocks;
        }

        /// <summary>
        /// Returns a list of step blocks that have been fetched by the local device and stored after the fromDateTime
        /// </summary>
        /// <param name="fromDateTime"></param>
        /// <returns></returns>
        public async Task<List<StepBlock>> FindLocalStepBlocks(UtcTime fromDateTime) 
        {
            var utcMinDateTime = fromDateTime.ToDateTime();
            // The comparison is strictly after fromDateTime, so a block stored at exactly that
            // instant is not returned.
            var results = await base.Get(block => block.FetchedByLocalDevice && block.CreatedAtDateTime > utcMinDateTime);
            return _mapper.MapTo<List<StepBlock>>(results);
        }

        /// <summary>
        /// Inserts the step blocks, replacing any already stored step block with the same key.
        /// A plain insert fails on the key constraint when a step block already exists, even if its data
        /// is meant to be updated.
        /// </summary>
        /// <param name="stepBlocks"></param>
        /// <param name="fetchedByLocalDevice"></param>
        /// <returns></returns>
        public async Task<List<StepBlock>> InsertOrReplaceStepBlocks(List<StepBlock> stepBlocks, bool fetchedByLocalDevice)
        {
            var stepBlockModels = _mapper.MapTo<List<StepBlockModel>>(stepBlocks);
            if (fetchedByLocalDevice)
            {
                var timeNow = _timeNow.UtcNow;
                /// NOTE: Returns the same list as stepBlockModels (step blocks fetched by the application)
                stepBlockModels = stepBlockModels.Select(sbm =>
                {
                    sbm.FetchedByLocalDevice = fetchedByLocalDevice;
                    sbm.CreatedAt = timeNow;
                    return sbm;
                }).ToList();
            }

            // An empty or null mapped list skips the statement and returns the input unchanged.
            if (stepBlockModels != null && stepBlockModels.Any())
            {
                // REPLACE deletes any row with the same DataTime and DogId before inserting, so
                // the newer values overwrite the stored block.
                var sqlStatement = "REPLACE INTO " +
                    "StepBlock (" +
                    "CreatedAt, " + 
                    "DogId, " + 
                    " MonitorId, " +
                    "CumulativeStepCount, " + 
                    " FetchedByLocalDevice, " +
                    "SecondsSinceEpoch, " +
                    "DataTime, " +
                    "ServerTimestamp) VALUES (?, ?, ?, ?, ?, ?, ?, ?);";

                try 
                {
					// The loop runs in one transaction; a failure on any block rolls back every
					// replacement in the batch.
					await Connection.RunInTransactionAsync(transaction =>
					{
						foreach (var stepBlockModel in stepBlockModels)
						{
							// Times are written as tick counts, for example 1 January 2020 00:00
							// UTC as 637134336000000000, to match the column format SQLite-net
							// uses for DateTime.
							var createdAtTimestamp = $"{stepBlockModel.CreatedAtDateTime.Ticks}";
							var dataTimeTimestamp = $"{stepBlockModel.DataTimeDateTime.Ticks}";
							/// NOTE: An empty monitor id is stored as a SQL null
							var monitorId = stepBlockModel.MonitorId == Guid.Empty ? null : $"{stepBlockModel.MonitorId}";
							var fetchedByLocalDeviceValue = stepBlockModel.FetchedByLocalDevice ? 1 : 0;
							var serverTimestamp = $"{stepBlockModel.ServerTimestampDateTime.Ticks}";
							transaction.Execute(sqlStatement,
								createdAtTimestamp,
								$"{stepBlockModel.DogId}",
								monitorId,
								stepBlockModel.CumulativeStepCount,
								fetchedByLocalDeviceValue,
								stepBlockModel.SecondsSinceEpoch,
								dataTimeTimestamp,
								serverTimestamp);
						}
					});
                }
                catch (SQLite.SQLiteException e)
                {
					/// NOTE: A constraint violation indicates an attempt to insert an already stored step block
					if (e.Message != null && e.Message.ToLower().Contains("constraint"))
					{
						throw new AlviVelDatabaseConstraintException(
							"Possible duplicate step block insertion attempt",
							AlviVelException.ExternalCode.DatabaseStepBlockConstraint,
							e
						);
					}
					else
					{
						throw;
					}
				}
            }
            return stepBlocks;

        }

        /// <summary>
        /// Get the timestamp of the latest block that was retrieved from the server.
        /// </summary>
        /// <param name="dogId"></param>
        /// <returns></returns>
        public async Task<UtcTime> GetTimestampOfLatestBlockRetrievedFromServer(Guid dogId)
        {
            // Loads every block of the dog to take the maximum in memory.
            var results = await Get<UtcTime>(block => block.DogId == dogId);

            // Max throws InvalidOperationException when the dog has no stored blocks.
            return results.Max((b) => b.ServerTimestamp);
        }
    }
}
