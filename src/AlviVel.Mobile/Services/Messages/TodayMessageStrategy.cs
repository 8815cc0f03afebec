/*
 * Picks a motivational message for the current day. It chooses a key set by the local hour in the
 * given time zone, then a key from that set by activity category. The key is a prefix that the
 * localisation provider expands into numbered variants, and one variant is picked using the
 * current UTC time.
 */
using System;
using System.Collections.Generic;
using AlviVel.Common.Time;
using AlviVel.Mobile.Services.Localize;
using AlviVel.Mobile.Extensions;

namespace AlviVel.Mobile.Services.Messages
{
    public class TodayMessageStrategy : IMessageStrategy
    {
        private readonly ITimeNow _timeNow;
        private readonly TimeZoneInfo _timeZoneInfo;
        private readonly ILocalisationProvider _localizationProvider;

        /// <summary>
        /// None of the three arguments is checked for null, and GetMessage needs all of them.
        /// </summary>
        public TodayMessageStrategy(ILocalisationProvider localizationProvider, ITimeNow timeNow, TimeZoneInfo timeZoneInfo)
        {
            _timeNow = timeNow;
            _localizationProvider = localizationProvider;
            _timeZoneInfo = timeZoneInfo;
        }

        public string GetMessage(MotivationalMessageCategory messageCategoryCategory)
        {
            IDictionary<MotivationalMessageCategory, string> keys;
            var hour = _timeNow.LocalNow(_timeZoneInfo).Hour;

            // Hours 0 to 11 are morning, 12 to 17 afternoon and 18 to 23 evening, so 17:59 is
            // still afternoon.
            if (hour < 12)
            {
                keys = Keys[TimeKeys.Morning];
            }
            else if (hour >= 12 && hour < 18)
            {
                keys = Keys[TimeKeys.Afternoon];
            }
            else
            {
                keys = Keys[TimeKeys.Evening];
            }

            string key;
            // A category with no entry, such as Default, returns null without calling the
            // provider.
            if (!keys.TryGetValue(messageCategoryCategory, out key))
            {
                return null;
            }
            // Reads up to ten variants, suffixed 0 to 9.
            var messages =_localizationProvider.GetValues(key, 10);
            return messages.GetRandomOrDefault(_timeNow.UtcNow);
        }


        /// <summary>
        /// Static table shared by all instances, mapping time of day to category keys. Optimal and
        /// over map to the same Any keys in every period, so only under and nearly vary with the
        /// hour. Each inner map holds the same four categories.
        /// </summary>
        static readonly IDictionary<string, IDictionary<MotivationalMessageCategory, string>> Keys =
            new Dictionary<string, IDictionary<MotivationalMessageCategory, string>>
            {
                {
                    TimeKeys.Morning,
                    new Dictionary<MotivationalMessageCategory, string>
                    {
                        {MotivationalMessageCategory.ActivityUnder, "MotivationalResources.EarlyUnder"},
                        {MotivationalMessageCategory.ActivityNearly, "MotivationalResources.EarlyNearly"},
                        {MotivationalMessageCategory.ActivityOptimal, "MotivationalResources.AnyOptimal"},
                        {MotivationalMessageCategory.ActivityOver, "MotivationalResources.AnyOver"}
                    }
                },
                {
                    TimeKeys.Afternoon,
                    new Dictionary<MotivationalMessageCategory, string>
                    {
                        {MotivationalMessageCategory.ActivityUnder, "MotivationalResources.AfternoonUnder"},
                        {MotivationalMessageCategory.ActivityNearly, "MotivationalResources.AfternoonNearly"},
                        {MotivationalMessageCategory.ActivityOptimal, "MotivationalResources.AnyOptimal"},
                        {MotivationalMessageCategory.ActivityOver, "MotivationalResources.AnyOver"}
                    }
                },
                {
                    TimeKeys.Evening,
                    new Dictionary<MotivationalMessageCategory, string>
                    {
                        {MotivationalMessageCategory.ActivityUnder, "MotivationalResources.EveningUnder"},
                        {MotivationalMessageCategory.ActivityNearly, "MotivationalResources.EveningNearly"},
                        {MotivationalMessageCategory.ActivityOptimal, "MotivationalResources.AnyOptimal"},
                        {MotivationalMessageCategory.ActivityOver, "MotivationalResources.AnyOver"}
                    }
                }
            };

        /// <summary>
        /// String constants that key the outer table. A new period needs a constant here, an entry
        /// in Keys and a branch in GetMessage.
        /// </summary>
        struct TimeKeys
        {
            public const string Morning = "Morning";
            public const string Afternoon = "Afternoon";
            public const string Evening = "Evening";
        }
    }
}
