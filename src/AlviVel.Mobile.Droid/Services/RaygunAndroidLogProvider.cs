using System;
using System.Collections.Generic;
using AlviVel.Mobile.Logging;
using Mindscape.Raygun4Net;

namespace AlviVel.Mobile.Droid.Services
{
    /// <summary>
    /// Sends each entry to Raygun as an exception report, tagged with its log level and carrying
    /// the custom data. Nothing is sent before RaygunClient.Initialize has run.
    /// </summary>
    public class RaygunAndroidLogProvider : INativeLogProvider
    {
        public void Send(string logLevelTag, Exception ex, IDictionary<string, string> customData)
        {
            var client = RaygunClient.Current;
            if (client == null || ex == null)
            {
                return;
            }

            var tags = new List<string>();
            if (!string.IsNullOrEmpty(logLevelTag))
            {
                tags.Add(logLevelTag);
            }

            client.Send(ex, tags, new Dictionary<string, string>(customData ?? new Dictionary<string, string>()));
        }
    }
}
