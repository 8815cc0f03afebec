/*
 * Classifies a day's activity against the user's goal into a motivational category and returns a
 * message for that category. Classifying and fetching the message are separate calls, so the
 * caller gets the category first and passes it back into GetMessage. GetMessage picks the today
 * strategy when the day falls on the current local date in the given time zone, and the historic
 * strategy otherwise.
 */
using System;
using AlviVel.Mobile.Interfaces.Connections.Localize;
using AlviVel.Mobile.Models;
using AlviVel.Common.Time;
using AlviVel.Mobile.Utilities.Extensions;

namespace AlviVel.Mobile.UI.Services.Messages {
    public class LocalisedMotivationalMessages : IMotivationalMessages {
        private readonly ILocalisationProvider _localizationProvider;
        private readonly ITimeNow _timeNow;
        
        public LocalisedMotivationalMessages(ILocalisationProvider localizationProvider, ITimeNow timeNow) {
            _localizationProvider = localizationProvider;
            _timeNow = timeNow;
        }

        public MotivationalMessageCategory GetMessageCategory(ActivityDay day) {
            var messageCategory = MotivationalMessageCategory.Default;
            // A null day, a goal of zero or less (which would divide by zero) or negative
            // activeness all leave the result as Default.
            if (day == null || day.UserGoal <= 0 || day.Activeness < 0) return messageCategory;
            var percent = day.Activeness / (double)day.UserGoal;
            
            // Ratio bands are: 0.5 or less is Under, below 1 is Nearly, 1 to 2 inclusive is
            // Optimal, and above 2 is Over. For example, activeness 150 against a goal of 100
            // gives 1.5, which is Optimal.
            if (percent <= 0.50) {
                messageCategory = MotivationalMessageCategory.ActivityUnder;
            } else if (percent < 1) {
                messageCategory = MotivationalMessageCategory.ActivityNearly;
            } else if (percent <= 2) {
                messageCategory = MotivationalMessageCategory.ActivityOptimal;
            } else {
                messageCategory = MotivationalMessageCategory.ActivityOver;
            }

            return messageCategory;
        }

        public string GetMessage(
            ActivityDay day, TimeZoneInfo timeZoneInfo, 
            MotivationalMessageCategory messageCategory) {
            // Only the calendar dates are compared. Unlike GetMessageCategory, a null day throws
            // here.
            return day.Date == _timeNow.LocalNow(timeZoneInfo).Date 
                ? new TodayMessageStrategy(_localizationProvider, _timeNow, timeZoneInfo).GetMessage(messageCategory) 
                : new HistoricMessageStrategy(_localizationProvider, _timeNow).GetMessage(messageCategory);
        }
    }
}
