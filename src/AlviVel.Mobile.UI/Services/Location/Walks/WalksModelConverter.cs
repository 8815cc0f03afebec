/*
 * Turns months of recorded walks into view models for a list grouped by month and by day.
 * ConvertMonths reads the current date in the dog's time zone once and uses it for every month and
 * walk. This way labels such as this month, today and yesterday follow the dog's local calendar.
 * ConvertWalks groups walks by local start date, newest date first, and sorts each day newest
 * first. Each walk gets a label made of its day part plus, when the day has several walks, a
 * sequence number that counts down. Each month view model also gets the API client, this
 * converter, the time source and the time zone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.Extensions;
using AlviVel.Common.Time;
using AlviVel.Location.AppService.DataTransfer.Dtos.Walks.Lists;
using AlviVel.Maybe;
using AlviVel.Mobile.Connections.API.Location;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.ViewModels.Location.Walks;
using AlviVel.Mobile.UI.ViewModels.Location.Walks.Models;
using AlviVel.Mobile.Utilities.Utilities;
using static AlviVel.Mobile.UI.Resources.LocationResources;
using static AlviVel.Maybe.MaybeConversions;
using static AlviVel.Maybe.MaybeLinq;
using static AlviVel.Common.Extensions.StringExtensions;
namespace AlviVel.Mobile.UI.Services.Location.Walks
{
    public class WalksModelConverter : IWalksModelConverter
    {
        private readonly ILocationClientApi _locationClientApi;
        private readonly ITimeNow _timeNow;

        public WalksModelConverter(ILocationClientApi locationClientApi,
            ITimeNow timeNow)
        {
            _locationClientApi = locationClientApi;
            _timeNow = timeNow;
        }

        public List<MonthOfWalksViewModel> ConvertMonths(Guid dogId,
            List<MonthOfWalks> monthsOfWalks,
            TimeZoneInfo dogsTimeZone)
        {
            // Read once, so every label in one conversion is compared with the same date, even if
            // the conversion runs across midnight.
            var dateNowForDog = _timeNow.DateNow(dogsTimeZone);

            return monthsOfWalks
                .Select(monthOfWalks => new MonthOfWalksViewModel(_locationClientApi, this, _timeNow, dogsTimeZone,
                    new MonthOfWalksModel(dogId,
                        GetDatePartOfMonth(monthOfWalks.Date, dateNowForDog),
                        monthOfWalks.Date,
                        ConvertWalks(monthOfWalks.Walks.Select(walk => walk.ToMaybe()), dateNowForDog, dogsTimeZone)
                    )))
                .ToList();
        }

        /// <summary>
        /// Nothing in gives Nothing out; an empty list gives an empty list.
        /// </summary>
        public Maybe<List<WalkListItemModel>> ConvertWalks(Maybe<List<WalkListItem>> walksMaybe,
            Date dateNowForDog, TimeZoneInfo dogsTimeZone) =>
            walksMaybe.SelectOrElse(
                walks =>
                {
                    // Dates are taken in the dog's time zone, so a late-evening walk falls on its
                    // local day. Sorting before GroupBy keeps the groups newest date first,
                    // because GroupBy keeps first-appearance order.
                    var walksGroupedByDates = walks
                        .Select(walk => new
                        {
                            Date = walk.StartedAt.ToDate(dogsTimeZone),
                            Walk = walk,
                            walk.StartedAt
                        })
                        .OrderByDescending(walk => walk.Date)
                        .GroupBy(walk => walk.Date);

                    var convertWalks = new List<WalkListItemModel>();

                    foreach (var walksForGivenDate in walksGroupedByDates)
                    {
                        var numberOfWalks = walksForGivenDate.Count();
                        // The counter starts at the group size and drops by one for each walk as
                        // AddRange enumerates the Select. The newest walk therefore gets the
                        // highest number: three walks today are numbered 3, 2 and 1 of 3.
                        var walkCounter = numberOfWalks;

                        convertWalks
                            .AddRange(walksForGivenDate
                                .OrderByDescending(w => w.StartedAt)
                                .Select(walk => new WalkListItemModel(walk.Walk.StartedAt,
                                    walk.Walk.PlaceName,
                                    GetDatePartOfWalk(walksForGivenDate.Key, dateNowForDog) + GetSequenceNumber(numberOfWalks, walkCounter--))));

                    }

                    return convertWalks.ToMaybe();
                },
                () => Maybe<List<WalkListItemModel>>.Nothing);


        /// <summary>
        /// A lone walk on a day gets no suffix. Otherwise RecordWalksListSequence is filled with
        /// the position and the total, then wrapped in parentheses after a space.
        /// </summary>
        private static string GetSequenceNumber(int numberOfWalks, int walkCounter) =>
            numberOfWalks > 1
                ? $" ({StringExtensions.Format(RecordWalksListSequence, walkCounter, numberOfWalks)})"
                : string.Empty;

        /// <summary>
        /// Yesterday means the walk's date plus one day equals the dog's current date. Any older
        /// date uses the "dddd dd" format.
        /// </summary>
        private static string GetDatePartOfWalk(Date dateOfRecording, Date dateNowForDog) =>
            dateOfRecording.Equals(dateNowForDog)
                ? CommonResources.TimeToday
                : dateOfRecording.AddDays(1).Equals(dateNowForDog)
                    ? CommonResources.TimeYesterday
                    : dateOfRecording.ToString("dddd dd");

        /// <summary>
        /// A month difference of 0 means this month and 1 means last month. Any other difference
        /// falls back to the "MMMM yyyy" format of the month's date.
        /// </summary>
        private static string GetDatePartOfMonth(Date dateOfRecording, Date dateNow) =>
            DateTimeHelpers.MonthDifference(dateOfRecording, dateNow) switch
            {
                0 => CommonResources.DateThisMonth,
                1 => CommonResources.DateLastMonth,
                _ => dateOfRecording.ToString("MMMM yyyy")
            };
    }
}
