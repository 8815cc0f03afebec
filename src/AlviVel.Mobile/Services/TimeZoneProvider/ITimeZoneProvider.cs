/*
 * Extends the utilities time zone provider with initialization, creating zones by identifier, and
 * reporting fallback.
 */
using System;


namespace AlviVel.Mobile.Services.TimeZoneProvider
{
	public interface ITimeZoneProvider : AlviVel.Mobile.Utilities.TimeZoneProvider.ITimeZoneProvider
	{    
		void Init();

		TimeZoneInfo CreateTimeZoneInfo(string timezoneIdentifier);

		string LocalTimeZoneIdentifier { get; }

    bool DidFallback { get; }

    string PreFallbackTimeZoneIdentifer { get; }
	}
}
