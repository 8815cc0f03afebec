/*
 * Picks a localised motivational message for a day other than today. The category selects a
 * resource key, the localisation provider returns the values under that key, and
 * GetRandomOrDefault chooses one of them, given the current UTC time.
 */
using System;
using AlviVel.Common.Time;
using AlviVel.Mobile.Interfaces.Connections.Localize;
using AlviVel.Mobile.Utilities.Extensions;

namespace AlviVel.Mobile.UI.Services.Messages {
    public class HistoricMessageStrategy : IMessageStrategy {
        private readonly ILocalisationProvider _localisationProvider;
        private readonly ITimeNow _timeNow;

        public HistoricMessageStrategy(ILocalisationProvider localisationProvider, ITimeNow timeNow) {
            _localisationProvider = localisationProvider ?? throw new ArgumentNullException(nameof(localisationProvider));
            _timeNow = timeNow ?? throw new ArgumentNullException(nameof(timeNow));
        }

        public string GetMessage(MotivationalMessageCategory messageCategory) {
            // Under and Nearly use the Past keys, and Optimal and Over use the Any keys. Every
            // other category, Default included, falls through to an empty key.
            var key = messageCategory == MotivationalMessageCategory.ActivityUnder
                ? "MotivationalResources.PastUnder"
                : messageCategory == MotivationalMessageCategory.ActivityNearly
                    ? "MotivationalResources.PastNearly"
                    : messageCategory == MotivationalMessageCategory.ActivityOptimal
                        ? "MotivationalResources.AnyOptimal"
                        : messageCategory == MotivationalMessageCategory.ActivityOver
                            ? "MotivationalResources.AnyOver" : "";

            // A new strategy is built for each message, so nothing chosen here is remembered
            // between calls.
            return _localisationProvider.GetValues(key, 10).GetRandomOrDefault(_timeNow.UtcNow);
        }
    }
}
