/*
 * Picks a motivational message for a past day from numbered resource strings.
 */
using System;
using AlviVel.Mobile.Services.Localize;
using AlviVel.Common.Time;
using AlviVel.Mobile.Extensions;

namespace AlviVel.Mobile.Services.Messages
{
	public class HistoricMessageStrategy : IMessageStrategy
	{
		private readonly ILocalisationProvider _localisationProvider;
		private readonly ITimeNow _timeNow;

		public HistoricMessageStrategy(ILocalisationProvider localisationProvider, ITimeNow timeNow)
		{
			_localisationProvider = localisationProvider ?? throw new ArgumentNullException(nameof(localisationProvider));
			_timeNow = timeNow ?? throw new ArgumentNullException(nameof(timeNow));
		}

        public string GetMessage(MotivationalMessageCategory messageCategoryCategory)
		{
			string key;
			// Under and nearly use the Past keys, while optimal and over share the Any keys that
			// today's strategy also uses. Any other category gets an empty key, which fails the
			// provider's key check, so GetValues returns an empty list.
			switch(messageCategoryCategory)
			{
				case MotivationalMessageCategory.ActivityUnder:
					key = "MotivationalResources.PastUnder";
					break;
				case MotivationalMessageCategory.ActivityNearly:
					key = "MotivationalResources.PastNearly";
					break;
				case MotivationalMessageCategory.ActivityOptimal:
					key = "MotivationalResources.AnyOptimal";
					break;
				case MotivationalMessageCategory.ActivityOver:
					key = "MotivationalResources.AnyOver";
					break;
				default:
					key = "";
					break;
			}

			// Reads up to ten variants, suffixed 0 to 9, and picks one with GetRandomOrDefault,
			// passing the current UTC time.
			var messages = _localisationProvider.GetValues(key, 10);
			return messages.GetRandomOrDefault(_timeNow.UtcNow);
		}
	}
}
