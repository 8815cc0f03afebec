/*
 * Sends a log level tag, an exception and custom string data to native logging.
 */
using System;
using System.Collections.Generic;

namespace AlviVel.Mobile.Logging
{
    public interface INativeLogProvider
    {
        void Send(string logLevelTag, Exception ex, IDictionary<string, string> customData);
    }
}
