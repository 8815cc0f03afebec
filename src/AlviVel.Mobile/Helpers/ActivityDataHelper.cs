/*
 * Merges, loads and orders a dog's activity history, held as pairs of a month and its days. The
 * two merge methods combine two sets of month pairs, choosing or merging the days of each month,
 * and the sync merge rebuilds each month header from its merged days through
 * IActivityDataAggregator. InsertActivityDays fetches days once for the whole span of the given
 * months and groups them per month, and SortActivityData fills and orders the days inside each
 * month. Merge and sort results are wrapped in a new DogsActivityHistory built with the shared
 * clock and mapper. Two further methods turn data points into blocks and take the symmetric
 * difference of two block collections.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Mobile.Models;
using AlviVel.Common.Time;
using AlviVel.Common.Logging;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Mobile.Comparers;
using System.Linq;
using Date = AlviVel.Common.Time.Date;
using AlviVel.Mobile.Models.Extensions;

namespace AlviVel.Mobile.Helpers
{
    public class ActivityDataHelper : IActivityDataHelper
    {
        private readonly AlviVel.Common.Logging.ILogger _logger;
        private readonly ITimeNow _timeNow;
        private readonly IActivityDayHelpers _activityDayHelpers;
        private readonly IActivityDataAggregator _activityDataAggregator;
        private readonly IMap _mapper;

        public ActivityDataHelper(
            ITimeNow timeNow,
            AlviVel.Common.Logging.ILogger logger,
            IActivityDayHelpers activityDayHelpers,
            IActivityDataAggregator activityDataAggregator,
            IMap mapper)
        {
            _timeNow = timeNow;
            _logger = logger;
            _activityDayHelpers = activityDayHelpers;
            _activityDataAggregator = activityDataAggregator;
            _mapper = mapper;
        }

        public async Task<DogsActivityHistory> MergeSourceAndRemoteActivityData(Dog dog, IEnumerable<ActivityMonthAndDays> sourceActivityData, IEnumerable<ActivityMonthAndDays> remoteActivityData)
        {
            return await Task.Run(async () =>
            {
                var mergedActvityData = new List<ActivityMonthAndDays>();
                foreach (var remoteActivity in remoteActivityData)
                {
                    // SingleOrDefault throws if the source holds two entries for the same month
                    // date, and that exception leaves the method.
                    var matchingMonth = sourceActivityData.SingleOrDefault(ad => ad.Month.Date == remoteActivity.Month.Date);
                    if (matchingMonth == null)
                    {
                        // A month that exists only remotely is taken as is.
                        mergedActvityData.Add(new ActivityMonthAndDays(remoteActivity.Month, remoteActivity.Days));
                        continue;
                    }

                    // The remote month wins when the source month has no server timestamp or an
                    // older one; its days are then merged with the source days. For example,
                    // source 10:00 against remote 11:00 gives merged days under the remote header,
                    // while equal timestamps keep the source month untouched.
                    if (matchingMonth.Month.ServerModified.IsUndefined || matchingMonth.Month.ServerModified < remoteActivity.Month.ServerModified)
                    {
                        var days = await _activityDayHelpers.MergeActivityDays(matchingMonth.Days, remoteActivity.Days);
                        mergedActvityData.Add(new ActivityMonthAndDays(remoteActivity.Month, days));
                        continue;
                    }

                    mergedActvityData.Add(new ActivityMonthAndDays(matchingMonth.Month, matchingMonth.Days));
                }

                // When the source has no months, the merged list is used
                // alone. For example, 3 source months against 2 remote months gives a merged list
                // of 2, so the source months are unioned in using ActivityDataEqualityComparer.
                var historyCanBeUpdated = !sourceActivityData.Any();
                // The merged entries come first, and Union appends only the source entries that
                // ActivityDataEqualityComparer does not match to a merged one.
                var mergedListsActivityData = historyCanBeUpdated ? mergedActvityData : mergedActvityData
                    .Union(sourceActivityData, new ActivityDataEqualityComparer());

                return new DogsActivityHistory(dog, mergedListsActivityData, _timeNow, _mapper);
            });
        }

        public async Task<DogsActivityHistory> MergeSyncDataToLocalData(Dog dog, IEnumerable<ActivityMonth> syncMonths, IEnumerable<ActivityDay> syncDays, IEnumerable<ActivityMonthAndDays> localActivityMonthsAndDays)
        {
            // Filled inside the task and then replaced by the union result before it is read
            // below.
            var daysAndMonths = new List<ActivityMonthAndDays>();

            await Task.Run(async () =>
            {
                foreach (var syncMonth in syncMonths)
                {
                    // A sync month with no local entry is skipped here, and the union below only
                    // adds local entries, so such a month does not appear in the result.
                    var localMonthAndDays = localActivityMonthsAndDays.SingleOrDefault(monthAndDays => monthAndDays.Month.Date == syncMonth.Date);
                    if (localMonthAndDays != null)
                    {
                        // The returned collection is changed in place below with RemoveWhere and
                        // Add.
                        var localDays = await _activityDayHelpers.SortDateTimeDescending(localMonthAndDays.Days);
                        // Days are chosen from a half-open window: for a month dated 1 March, days
                        // from 1 March up to but not including 1 April.
                        foreach (var syncDay in from e in syncDays where (e.Date >= syncMonth.Date) && (e.Date < syncMonth.Date.AddMonths(1)) select e)
                        {
                            if (localDays.Any(ld => ld.Date == syncDay.Date))
                            {
                                // The local day is removed and replaced by its merge with the sync
                                // day, so each date keeps one entry.
                                var localDay = localDays.Single(ld => ld.Date == syncDay.Date);
                                localDays.RemoveWhere(ld => ld.Date == localDay.Date);
                                localDays.Add(localDay.MergeWith(syncDay, _timeNow));
                            }
                            else
                            {
                                // A sync day with no local match is added unchanged.
                                localDays.Add(syncDay);
                            }
                        }
                        // Single() needs the aggregator to return exactly one month for one
                        // month's days and throws otherwise; the new month then takes its
                        // timestamps from the local month header.
                        var monthUpdated = (await _activityDataAggregator.AggregateMonths(dog, localDays)).Single().UpdateAndApplyTimeStamps(localMonthAndDays.Month, _timeNow);
                        daysAndMonths.Add(new ActivityMonthAndDays(monthUpdated, localDays));
                    }
                }

                // Local entries that LastModifiedEqualityComparer does not match to an updated
                // entry are appended after the updated ones.
                daysAndMonths = daysAndMonths.Union(localActivityMonthsAndDays, new LastModifiedEqualityComparer()).ToList();
            });

            return new DogsActivityHistory(dog, daysAndMonths, _timeNow, _mapper);
        }

        public async Task<IEnumerable<ActivityMonthAndDays>> InsertActivityDays(Dog dog, IEnumerable<ActivityMonth> months, Func<Date, Date, Task<List<ActivityDay>>> getActivityDays)
        {
            var result = new List<ActivityMonthAndDays>();

            var monthsList = months.ToList();
            // Empty input returns an empty list without calling the delegate.
            if (!monthsList.Any())
            {
                return result;
            }

            List<ActivityDay> days = null;
            Date startDate = Date.Undefined;
            Date endDate = Date.Undefined;
            try
            {
                // The span runs from the earliest month to one month past the latest. For months
                // dated January and March, days are requested from January up to one month after
                // March, so February is fetched too.
                startDate = monthsList.OrderBy(d => d.Date).First().Date;
                endDate = monthsList.OrderBy(d => d.Date).Last().Date.AddMonths(1);
                // One call covers every month, and the days are split per month in the finally
                // block.
                days = await getActivityDays(startDate, endDate);
            }
            catch (Exception e)
            {
                // The failure is logged and not rethrown; days stays null.
                _logger.Log(
                    LogEntry.Warn(this,
                        LogData.Create(e,
                            $"{nameof(InsertActivityDays)} failed to get activity days for dogId '{dog.Id}' - startDate {startDate} to endDate {endDate}",
                            monthsList)));
            }
            finally
            {
                // The finally block runs after the catch, so after a failure no pairs are built
                // and an empty list is returned rather than months with no days.
                if (days != null)
                {
                    foreach (var month in monthsList)
                    {
                        // Uses the same half-open month window as the merge; the query is deferred
                        // and enumerated by whoever reads the pair's days.
                        var daysForMonth = from d in days where d.Date >= month.Date && d.Date < month.Date.AddMonths(1) select d;
                        result.Add(new ActivityMonthAndDays(month, daysForMonth));
                    }
                }
            }

            return result;
        }

        public async Task<DogsActivityHistory> SortActivityData(Dog dog, DogsActivityHistory dogsActivityHistory)
        {
            return await Task.Run(() =>
            {
                _logger.Log(LogEntry.Debug(this, LogData.Create(
                    nameof(SortActivityData) + " " +
                    "sorting activity data", dogsActivityHistory)));

                // Months are ordered newest first, and each Select lambda starts its work when
                // WhenAll enumerates the tasks.
                var tasks = dogsActivityHistory.Activity.OrderByDescending(tup => tup.Month.Date)
                    .Select(async tup =>
                    {
                        IEnumerable<ActivityDay> sortedActivityDays;
                        try
                        {
                            sortedActivityDays = await _activityDayHelpers.InsertMissingDaysAndSortDays(dog, dog.CreatedAt,
                                tup.Month, tup.Days);
                        }
                        catch (Exception e)
                        {
                            _logger.Log(LogEntry.Warn(this, LogData.Create(e,
                                $"{nameof(SortActivityData)} failed to insert and/or sort days for dog '{dog.Id}' for month '{tup.Month.Date}'",
                                tup)));
                            // A failure in one month leaves that month with no days instead of
                            // failing the whole history.
                            sortedActivityDays = new List<ActivityDay>();
                        }
                        return new ActivityMonthAndDays(tup.Month, sortedActivityDays);
                    });
                // Blocking on Result happens inside the thread-pool task; WhenAll returns results
                // in input order, so the newest-first order is kept.
                return new DogsActivityHistory(dog, Task.WhenAll(tasks).Result, _timeNow, _mapper);
            });
        }

        public IEnumerable<ActivityBlock> DistinctActivityBlocks(IEnumerable<ActivityBlock> first, IEnumerable<ActivityBlock> second)
        {
            // Null inputs are treated as empty.
            if (first == null)
                first = new List<ActivityBlock>();
            if (second == null)
                second = new List<ActivityBlock>();
            var firstHashset = new HashSet<ActivityBlock>(first);

            //This method is synchronous on the HashSet, so there's a risk that larger data sets might cause UI thread latency. 
            firstHashset.SymmetricExceptWith(second);
            return firstHashset;
        }

        public IEnumerable<ActivityBlock> ConvertListOfDatapointsToDistinctActivityBlocks(
            IEnumerable<DataPoint> dataSeries, Guid dogId, bool fetchedByLocalDevice = true)
        {
            if (dataSeries == null)
                dataSeries = new List<DataPoint>();
            // Null input yields an empty list. Both timestamps come from the current UTC time,
            // read again for each point, and Distinct then removes blocks that ActivityBlock's
            // equality treats as the same.
            return dataSeries.Select(x => new ActivityBlock()
            {
                DogId = dogId,
                DataTime = x.DataTime,
                Effort = x.Effort,
                Resting = x.Resting,
                Walking = x.Walking,
                Running = x.Running,
                Playing = x.Playing,
                LastModified = _timeNow.UtcNow,
                CreatedAt = _timeNow.UtcNow,
                FetchedByLocalDevice = fetchedByLocalDevice
            }).ToList().Distinct().ToList();
        }
    }
}
