/*
 * Resolves a dog's time zone from its IANA name through an injected provider, and uses the
 * device's local zone when the provider throws. Both overloads share this try/catch shape. They
 * differ only in how the error log names the platform: one reads the static
 * Device.RuntimePlatform, the other asks an injected platform service.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using AlviVel.Common.Logging;
using AlviVel.Mobile.Utilities.TimeZoneProvider;
using AlviVel.Mobile.Utilities.Utilities;
using Xamarin.Forms;

namespace AlviVel.Mobile.Models.Extensions
{
  public static class DogExtensions
  {
    [SuppressMessage("Catching Exceptions",
                     "CA1031:Do not catch general exception types",
                     Justification = "Exception is logged and handled by default time zone")]
    public static TimeZoneInfo GetTimeZoneInfo(this Dog dog,
                                               ITimeZoneProvider timeZoneProvider,
                                               ILogger logger)
    {
      // Any provider exception is logged with the IANA name and platform. The local zone is then
      // returned, so callers always receive a zone.
      try
      {
        // The raw IANA name goes straight to the provider, so how a null or unknown name is
        // handled is up to the provider; any exception it throws leads to the fallback below.
        return timeZoneProvider.CreateTimeZoneInfo(dog.IanaTimeZoneName);
      }
      catch (Exception exception)
      {
        logger.Log(LogEntry.Error(dog,
                                  LogData.Create(
                                    exception,
                                    $"Could not resolve TimeZone for {dog.IanaTimeZoneName} on {Device.RuntimePlatform}")));

        // The local zone belongs to the phone, not the dog, so times then show in the device's
        // zone.
        return TimeZoneInfo.Local;
      }
    }

    /// <summary>
    /// As above, with the platform named by the device platform service in the log entry.
    /// </summary>
    [SuppressMessage("Catching Exceptions",
                     "CA1031:Do not catch general exception types",
                     Justification = "Exception is logged and handled by default time zone")]
    public static TimeZoneInfo GetTimeZoneInfo(this Dog dog,
                                               ITimeZoneProvider timeZoneProvider,
                                               ILogger logger,
                                               IDevicePlatformService devicePlatformService)
    {
      try
      {
        return timeZoneProvider.CreateTimeZoneInfo(dog.IanaTimeZoneName);
      }
      catch (Exception exception)
      {
        // The platform service is only called on this failure path, and an exception from it or
        // the logger here reaches the caller.
        logger.Log(LogEntry.Error(dog,
                                  LogData.Create(
                                    exception,
                                    $"Could not resolve TimeZone for {dog.IanaTimeZoneName} on {devicePlatformService.GetCurrentPlatform()}")));

        return TimeZoneInfo.Local;
      }
    }
  }
}
