using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Mobile.Comparers;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Models.Extensions;
using AlviVel.Mobile.Services.TimeZoneProvider;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Helpers
{
    public class ActivityDayHelpers : IActivityDayHelpers
    {
        private readonly ITimeZoneProvider _timeZoneProvider;
        private readonly ITimeNow _timeNow;
        private readonly ILogger _logger;
        private readonly IMap _mapper;

        public ActivityDayHelpers(ITimeNow timeNow, ITimeZoneProvider timeZoneProvider, ILogger logger, IMap mapper)
        {
            _timeZoneProvider = timeZoneProvider;
            _timeNow = timeNow;
            _logger = logger;
            _mapper = mapper;
        }

        /// <summary>
        /// Sorts activity days by date descending
        /// </summary>
        /// <param name="activityDays"></param>
        /// <returns></returns>
        public async Task<SortedSet<ActivityDay>> SortDateTimeDescending(IEnumerable<ActivityDay> activityDays)
        {
            // The comparer orders newest first, and because SortedSet drops elements that compare
            // equal, two days with the same Date collapse to the first one added.
            Comparer<ActivityDay> comparer = Comparer<ActivityDay>.Create((x, y) => y.Date.CompareTo(x.Date));

            return await Task.Run(() =>
            {
                return new SortedSet<ActivityDay>(activityDays, comparer);
            });
        }

        /// <summary>
        /// Takes a set of ActivityDay's and inserts any missing days between 'since', or the earliest day of the set, until now for a month.
        /// </summary>
        /// <param name="dog"></param>
        /// <param name="since"></param>
        /// <param name="month"></param>
        /// <param name="days"></param>
        /// <returns></returns>
        public async Task<IEnumerable<ActivityDay>> InsertMissingDaysAndSortDays(Dog dog, UtcTime since, ActivityMonth month, IEnumerable<ActivityDay> days)
        {
            _logger.Log(LogEntry.Debug(this, LogData.Create($"{nameof(InsertMissingDaysAndSortDays)} for dog '{dog.Id}' since '{since}' for month {month.Date}", days)));

            // The creation time is converted into the dog's own time zone so the date it lands on
            // matches the local calendar day used for the month.
            LocalTime localCreatedAt = new LocalTime(since, dog.GetTimeZoneInfo(_timeZoneProvider, _logger));

            Date startDate;
            Date endDate;

            try
            {
                // Starting at the later of the month start and the creation date means no empty
                // days are generated before the dog existed.
                startDate = new[] { month.Date, localCreatedAt.Date }.Max();
            }
            catch (Exception ex)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(ex)));
                throw;
            }

            // if the dog's created month comes after the selected month, start at the beginning of the selected month
            if (localCreatedAt.Date.StartOfMonth() > month.Date)
            {
                _logger.Log(LogEntry.Debug(this, LogData.Create($"{nameof(InsertMissingDaysAndSortDays)} dog's CreatedAt date '{localCreatedAt}' is greater than month being inserted '{month.Date}'")));
                startDate = month.Date;
            }

            _logger.Log(LogEntry.Debug(this, $"{nameof(InsertMissingDaysAndSortDays)} start inserting from date '{startDate}'"));

            // if this is the current month for the dog, insert days from start date, else enter all days up until the end of the month
            endDate = _timeNow.LocalNow(dog.GetTimeZoneInfo(_timeZoneProvider, _logger)).Date;

            if (month.Date == endDate.StartOfMonth())
            {
                days = await InsertMissingActivityDays(dog, month, days, startDate, endDate);
            }
            else
            {
                // For past months the end is the last day of the start date's month, e.g. a start
                // of 2024-02-10 gives an end of 2024-02-29.
                days = await InsertMissingActivityDays(dog, month, days, startDate, startDate.StartOfMonth().AddMonths(1).AddDays(-1));
            }

            _logger.Log(LogEntry.Debug(this, LogData.Create($"{nameof(InsertMissingDaysAndSortDays)} missing days inserted for dog {dog.Id}", days)));

            // The result is returned as a SortedSet, so any duplicate dates in the input are
            // reduced to one entry here.
            return await SortDateTimeDescending(days);
        }

        /// <summary>
        /// Generates all the missing days within a month for the activity days read from the database
        /// </summary>
        /// <param name="dog"></param>
        /// <param name="month"></param>
        /// <param name="activityDays"></param>
        /// <param name="from"></param>
        /// <param name="until"></param>
        /// <returns></returns>
        public async Task<IEnumerable<ActivityDay>> InsertMissingActivityDays(Dog dog, ActivityMonth month, IEnumerable<ActivityDay> activityDays, Date from = null, Date until = null)
        {
            return await Task.Run(() =>
            {
                if (activityDays == null)
                {
                    activityDays = new List<ActivityDay>();
                }

                List<ActivityDay> initial = activityDays.ToList();

                Date date = month.Date;
                // A list already holding as many entries as the month has days is treated as
                // complete and returned unchanged, without checking which dates it contains.
                if (initial.Count >= DateTime.DaysInMonth(date.Year, date.Month))
                {
                    return initial;
                }

                IEnumerable<Date> existingDates = initial.Select(e => e.Date);

                // With no bounds given, the range covers the whole month of month.Date; this
                // assumes month.Date is the first day of the month.
                Date beginningOfMonth = from != null ? from : date;
                Date endOfMonth = until != null ? until : date.AddMonths(1).AddDays(-1);

                // This counts inclusive days, so a range from the 1st to the 5th yields 5 dates;
                // Except removes dates already present and also removes any duplicate generated
                // dates.
                IEnumerable<Date> recordsNotInSet = Enumerable.Range(0, (endOfMonth.ToDateTime() - beginningOfMonth.ToDateTime()).Days + 1).Select(d => beginningOfMonth.AddDays(d)).ToList().Except(existingDates);

                // recordsNotInSet is a lazy query over existingDates, which reads initial, so it
                // must be materialised by AddRange before initial changes; the later log call
                // evaluates it again after the new days were added.
                initial.AddRange(recordsNotInSet.Select(dt => ActivityDay.CreateEmpty(dog, dt, _timeNow, _mapper)));

                _logger.Log(LogEntry.Debug(this, LogData.Create($"{nameof(InsertMissingActivityDays)} missing days inserted", recordsNotInSet)));

                return initial;
            });
        }

        /// <summary>
        /// Take existing ActivityDay's and merge them with ActivityDay's from another source, 
        /// comparing ServerModified.  Only ActivityDay's which exist in the Source set but not the 
        /// NewActivityDay's. ActivityDay's which exist in both retain the existing ActivityDay if
        /// it's ServerModified is newer than the NewActivityDay's, otherwise the NewActivityDay
        /// ActivityDay is used.
        /// </summary>
        /// <param name="sourceActivityDays"></param>
        /// <param name="remoteActivityData"></param>
        /// <returns></returns>
        public async Task<IEnumerable<ActivityDay>> MergeActivityDays(IEnumerable<ActivityDay> sourceActivityDays, IEnumerable<ActivityDay> remoteActivityData)
        {
            return await Task.Run(() =>
            {
                _logger.Log(LogEntry.Debug(this, LogData.Create($"{nameof(MergeActivityDays)} merging source activity days to remote activity days:", sourceActivityDays, remoteActivityData)));

                List<ActivityDay> reconciliation = new List<ActivityDay>();

                // 1. handle setting for all days in the remote properly, if missing in local, use remote, if remote modified date is greater than local, grab the remote otherwise use local
                foreach (ActivityDay updatedActivityDay in remoteActivityData)
                {
                    // SingleOrDefault throws if the source holds two days with the same Date.
                    ActivityDay existing = sourceActivityDays.SingleOrDefault(ad => ad.Date == updatedActivityDay.Date);

                    // A remote day wins on a strictly newer ServerModified; when the values are
                    // equal, the local day is kept.
                    if (existing == null || existing.ServerModified < updatedActivityDay.ServerModified) // if remote greater than local, use remote
                    {
                        reconciliation.Add(updatedActivityDay);
                        continue;
                    }
                    reconciliation.Add(existing);
                }

                // 2. finally, any dates the exist on the device without remote data should still be included
                IEnumerable<ActivityDay> merged = reconciliation.Union(sourceActivityDays, new ActivityDayEqualityComparer());

                _logger.Log(LogEntry.Debug(this, LogData.Create($"{nameof(MergeActivityDays)} final merged result", merged)));

                return merged;
            });
        }
    }
}
