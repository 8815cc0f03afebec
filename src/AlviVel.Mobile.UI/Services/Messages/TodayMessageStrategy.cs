/*
 * Chooses a motivational text for an activity category, based on the time of day in a given time
 * zone. GetMessage turns the current time into local time with the stored TimeZoneInfo. It picks
 * the Morning, Afternoon or Evening table from Keys and looks up the category's resource key. It
 * then asks the localisation provider for up to 10 values for that key and picks one using the
 * current UTC time.
 */
using System;
using System.Collections.Generic;
using AlviVel.Common.Time;
using AlviVel.Mobile.Interfaces.Connections.Localize;
using AlviVel.Mobile.Utilities.Extensions;

namespace AlviVel.Mobile.UI.Services.Messages {
    public class TodayMessageStrategy : IMessageStrategy {
        private readonly ITimeNow _timeNow;
        private readonly ILocalisationProvider _localizationProvider;
        /// <summary>
        /// The zone is used only to find the local hour. The pick among the returned texts uses UTC
        /// time.
        /// </summary>
        private readonly TimeZoneInfo _timeZoneInfo;

        /// <summary>
        /// Stores the three dependencies as given. GetMessage reads all of them on every call.
        /// </summary>
        public TodayMessageStrategy(ILocalisationProvider localizationProvider, ITimeNow timeNow, TimeZoneInfo timeZoneInfo) {
            _timeNow = timeNow;
            _localizationProvider = localizationProvider;
            _timeZoneInfo = timeZoneInfo;
        }

        /// <summary>
        /// Holds only the string names that index the outer Keys dictionary, so the same constants
        /// are used to build the table and to look it up.
        /// </summary>
        private struct TimeKeys {
            public const string Morning = "Morning";
            public const string Afternoon = "Afternoon";
            public const string Evening = "Evening";
        }

        /// <summary>
        /// Only Under and Nearly change with time of day; Optimal and Over share the same Any keys
        /// in all three periods.
        /// </summary>
        private static readonly IDictionary<string, IDictionary<MotivationalMessageCategory, string>> Keys = new Dictionary<string, IDictionary<MotivationalMessageCategory, string>> {
            {
                TimeKeys.Morning, new Dictionary<MotivationalMessageCategory, string> {
                    { MotivationalMessageCategory.ActivityUnder, "MotivationalResources.EarlyUnder"},
                    { MotivationalMessageCategory.ActivityNearly, "MotivationalResources.EarlyNearly"},
                    { MotivationalMessageCategory.ActivityOptimal, "MotivationalResources.AnyOptimal"},
                    { MotivationalMessageCategory.ActivityOver, "MotivationalResources.AnyOver"},
                }
            }, {
                TimeKeys.Afternoon, new Dictionary<MotivationalMessageCategory, string> {
                    { MotivationalMessageCategory.ActivityUnder, "MotivationalResources.AfternoonUnder"},
                    { MotivationalMessageCategory.ActivityNearly, "MotivationalResources.AfternoonNearly"},
                    { MotivationalMessageCategory.ActivityOptimal, "MotivationalResources.AnyOptimal"},
                    { MotivationalMessageCategory.ActivityOver, "MotivationalResources.AnyOver"},
                }
            }, {
                TimeKeys.Evening, new Dictionary<MotivationalMessageCategory, string> {
                    { MotivationalMessageCategory.ActivityUnder, "MotivationalResources.EveningUnder"},
                    { MotivationalMessageCategory.ActivityNearly, "MotivationalResources.EveningNearly"},
                    { MotivationalMessageCategory.ActivityOptimal, "MotivationalResources.AnyOptimal"},
                    { MotivationalMessageCategory.ActivityOver, "MotivationalResources.AnyOver"},
                }
            }
        };

        /// <summary>
        /// For example, at 19:30 in the user's zone, ActivityNearly gives the EveningNearly key,
        /// while ActivityOver gives AnyOver at any hour.
        /// </summary>
        public string GetMessage(MotivationalMessageCategory messageCategory) {

            // The period is taken from the user's zone, not UTC, so the texts follow the user's
            // own clock.
            var localNow = _timeNow.LocalNow(_timeZoneInfo);

            IDictionary<MotivationalMessageCategory, string> localKeys;
            // Hours 0 to 11 are Morning, 12 to 17 Afternoon, and 18 to 23 Evening.
            if (localNow.Hour < 12) {
                localKeys = Keys[TimeKeys.Morning];
            } else if(localNow.Hour < 18) {
                localKeys = Keys[TimeKeys.Afternoon];
            } else {
                localKeys = Keys[TimeKeys.Evening];
            }

            // Default, or any category that is not in the table, falls back to an empty key,
            // as the historic strategy does.
            string key;
            // TryGetValue is used instead of the indexer, so a missing category gives an empty key
            // rather than a KeyNotFoundException.
            if (!localKeys.TryGetValue(messageCategory, out key)) {
                key = string.Empty;
            }
            // Passes UTC now, not localNow, to the pick, so only the choice of period depends on
            // the zone.
            return _localizationProvider.GetValues(key, 10).GetRandomOrDefault(_timeNow.UtcNow);
        }
    }
}
