// Stands in for the Android head's RaygunAndroidLogProvider (AlviVel.Mobile.Droid): each entry is written to standard error instead of Raygun.
using System;
using System.Collections.Generic;
using System.Linq;
using AlviVel.Mobile.Logging;

namespace AlviVel.Mobile.Headless.Services
{
    /// <summary>
    /// As with Raygun, an entry without an exception is not sent.
    /// </summary>
    public class StderrLogProvider : INativeLogProvider
    {
        public void Send(string logLevelTag, Exception ex, IDictionary<string, string> customData)
        {
            if (ex == null)
                return;

            var data = customData == null ? "" : string.Concat(customData.Select(d => $"{Environment.NewLine}  {d.Key}: {d.Value}"));
            Console.Error.WriteLine($"[log {logLevelTag}] {ex}{data}");
        }
    }
}
