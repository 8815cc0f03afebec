/*
 * Rates a day's activity against the user's goal, then picks a message strategy by whether that
 * day is today in the given time zone.
 */
using System;
using AlviVel.Common.Time;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Services.Localize;

namespace AlviVel.Mobile.Services.Messages
{
    public class LocalisedMotivationalMessages : IMotivaltionalMessages
    {
        private readonly ILocalisationProvider _localizationProvider;
        private readonly ITimeNow _timeNow;

        public LocalisedMotivationalMessages(ILocalisationProvider localizationProvider, ITimeNow timeNow)
        {
            _localizationProvider = localizationProvider;
            _timeNow = timeNow;
        }

        public MotivationalMessageCategory GetMessageCategory(ActivityDay day)
        {
            var category = MotivationalMessageCategory.Default;

            // A null day, a goal of zero or less, or negative activity gives Default; this also
            // prevents division by zero.
            if (day == null || day.UserGoal <= 0 || day.Activeness < 0)
            {
                return category;
            }

            // With a goal of 100, activity of 50 gives 0.5 and is still under, 99 is nearly, 100
            // to 200 is optimal and 201 is over.
            var progress = (double)day.Activeness / day.UserGoal;

            if (progress <= 0.5)
            {
                category = MotivationalMessageCategory.ActivityUnder;
            }
            else if (progress < 1)
            {
                category = MotivationalMessageCategory.ActivityNearly;
            }
            else if (progress <= 2)
            {
                category = MotivationalMessageCategory.ActivityOptimal;
            }
            else
            {
                category = MotivationalMessageCategory.ActivityOver;
            }

            return category;
        }

        public string GetMessage(ActivityDay day, TimeZoneInfo timeZoneInfo, MotivationalMessageCategory messageCategoryCategory)
        {
            // day must not be null here, unlike in GetMessageCategory. A new strategy is created
            // on each call, and the today strategy also takes account of the local hour.
            if (day.Date == _timeNow.LocalNow(timeZoneInfo).Date)
            {
                return new TodayMessageStrategy(_localizationProvider, _timeNow, timeZoneInfo).GetMessage(messageCategoryCategory);
            }

            return new HistoricMessageStrategy(_localizationProvider, _timeNow).GetMessage(messageCategoryCategory);
        }
    }
}
