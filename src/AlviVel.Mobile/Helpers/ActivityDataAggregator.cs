/*
 * Turns a dog's locally stored activity blocks into day and month records and writes both back to
 * the database. Blocks are mapped to legacy DTOs and passed to ActivityAggregator, which builds
 * days in the dog's time zone; the days are mapped back and stored, then fed into month
 * aggregation, whose results are stored as well. AggregateLocalBlocksIfNoActivityMonths runs this
 * only when it was given no months, and then rereads months from the database. AggregateDays and
 * AggregateMonths log and rethrow, while the two store-level methods log and swallow, so a failure
 * in either step ends in AggregateLocalBlocksAndStore's handler.
 */
using AlviVel.Common.Legacy.Logging;
using AlviVel.Common.Time;
using AlviVel.Mobile.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Legacy.Activity;
using AlviVel.Common.Interfaces.Mapping;
using DataActivityDay = AlviVel.Common.Legacy.DTO.ActivityDay;
using DataActivityBlock = AlviVel.Common.Legacy.DTO.ActivityBlock;
using DataActivityMonth = AlviVel.Common.Legacy.DTO.ActivityMonth;
using LegacyDog = AlviVel.Common.Legacy.DTO.Dog;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.TimeZoneProvider;
using Date = AlviVel.Common.Time.Date;
using AlviVel.Mobile.Models.Extensions;

namespace AlviVel.Mobile.Helpers
{
    public class ActivityDataAggregator : IActivityDataAggregator
    {
        private readonly AlviVel.Common.Legacy.Logging.ILogger _logger;

        private readonly ITimeZoneProvider _timeZoneProvider;

        /// <summary>
        /// Built here rather than injected, with the same logger; timeNow is only passed through to
        /// it.
        /// </summary>
        private readonly ActivityAggregator _aggregator;

        private readonly IMap _mapper;

        public ActivityDataAggregator(
            ITimeNow timeNow,
            AlviVel.Common.Legacy.Logging.ILogger logger,
            AlviVel.Mobile.Services.TimeZoneProvider.ITimeZoneProvider timeZoneProvider,
            IMap mapper)
        {
            _aggregator = new ActivityAggregator(timeNow, logger);
            _logger = logger;
            _timeZoneProvider = timeZoneProvider;
            _mapper = mapper;
        }

        public async Task<IEnumerable<ActivityMonth>> AggregateLocalBlocksIfNoActivityMonths(Dog dog, TimeZoneInfo dogTimeZoneInfo, IEnumerable<ActivityMonth> months, IAlviVelDatabase database)
        {
            // Null and empty month sequences take the same path; a non-empty sequence is returned
            // unchanged without touching the database.
            if (months == null || !months.Any())
            {
                //We don't have any months so we might have local blocks that we need to aggregate.
                IEnumerable<ActivityBlock> blocks = new List<ActivityBlock>();
                try
                {
                    blocks = await database.ActivityBlockRepository.FindActivityBlocksForDog(dog.Id);
                    // With no local blocks, months stays null or empty and the method ends up
                    // returning an empty list.
                    if (blocks.Any())
                    {
                        //We might have local data to aggregate as we have no month data for the dog.
                        await AggregateLocalBlocksAndStore(dog, dogTimeZoneInfo, blocks, database);
                        // AggregateLocalBlocksAndStore swallows its own errors, so this reread
                        // runs even when aggregation failed and returns whatever months the
                        // repository holds.
                        months = await database.ActivityMonthRepository.FindActivityMonthsForDog(dog.Id);
                    }
                }
                catch (Exception e)
                {
                    var details = nameof(AggregateLocalBlocksIfNoActivityMonths) + " " +
                                            $"failed to aggreagate and store local blocks for dog '{dog.Id}'";
                    _logger.Log(LogEntry.Warn(this, LogData.Create(e, details, blocks)));
                }
            }
            // Guarantees a non-null result, including when the repository itself returned null.
            return months ?? new List<ActivityMonth>();
        }

        public async Task AggregateLocalBlocksAndStore(Dog dog, TimeZoneInfo dogTimeZoneInfo, IEnumerable<ActivityBlock> blocks, IAlviVelDatabase database)
        {
            try
            {
                _logger.Log(LogEntry.Debug(this, LogData.Create(
                    nameof(AggregateLocalBlocksAndStore) + " " +
                    "aggregating local data for dog", dog, blocks)));

                var aggregatedDays = await AggregateDays(dog, dogTimeZoneInfo, blocks);
                // Materialised once so the same list is both stored and used for month
                // aggregation, without enumerating the aggregation result twice.
                var days = aggregatedDays.ToList();
                // Days are stored before months are built, so if month aggregation throws, the new
                // days stay stored while months are not updated.
                await database.ActivityDayRepository.InsertOrUpdateActivityDays(days);

                var aggregatedMonths = await AggregateMonths(dog, days);
                await database.ActivityMonthRepository.InsertOrUpdateActivityMonths(aggregatedMonths.ToList());
            }
            catch (Exception e)
            {

                _logger.Log(
                    LogEntry.Warn(this,
                        LogData.Create(e,
                            $"{nameof(AggregateLocalBlocksAndStore)} failed to aggregate local blocks for dog '{dog.Id}'",
                            dog, blocks)));
            }

        }

        public async Task<IEnumerable<ActivityDay>> AggregateDays(Dog dog, TimeZoneInfo dogTimeZoneInfo,
            IEnumerable<ActivityBlock> blocks)
        {
            try
            {
                // Blocks are copied to a list and mapped on a thread-pool task before aggregation.
                var dataActivityBlocks =
                    await Task.Run(() => _mapper.MapTo<List<DataActivityBlock>>(blocks.ToList()));
                // The aggregator works on legacy DTOs, so the dog is mapped to its auditable
                // legacy form as well.
                var dataActivityDays = await _aggregator.BlocksToDays(dog.ToAuditableDto<LegacyDog, Dog>(_mapper), dataActivityBlocks,
                    dogTimeZoneInfo, UtcTime.Undefined);
                return _mapper.MapTo<List<ActivityDay>>(dataActivityDays);
            }
            catch (Exception e)
            {
                _logger.Log(LogEntry.Warn(this,
                    LogData.Create(e,
                        $"{nameof(AggregateDays)} failed to aggregate for {dog.Id}",
                        blocks)));
                // Rethrowing keeps the stack trace; when called from AggregateLocalBlocksAndStore
                // the same failure is logged again there.
                throw;
            }
        }

        public async Task<IEnumerable<ActivityMonth>> AggregateMonths(Dog dog, IEnumerable<ActivityDay> days)
        {
            try
            {
                var dataActivityDays = _mapper.MapTo<List<DataActivityDay>>(days.ToList());
                // Months are built from the day DTOs alone, so whatever days are passed in decide
                // the month totals.
                var dataActivityMonths = await _aggregator.DaysToMonths(
                    dog.ToAuditableDto<LegacyDog, Dog>(_mapper),
                    dataActivityDays,
                    UtcTime.Undefined);
                return _mapper.MapTo<List<ActivityMonth>>(dataActivityMonths);
            }
            catch (Exception e)
            {
                _logger.Log(LogEntry.Warn(this, LogData.Create(e,
                    $"{nameof(AggregateMonths)} failed to aggregate for {dog.Id}",
                    days)));
                // Rethrown so callers such as MergeSyncDataToLocalData see the failure; the log
                // entry carries the input days.
                throw;
            }
        }
    }
}
