/*
 * Declares event, exception and native URL reporting; the second TrackEvent overload adds string
 * properties and double values, each keyed by name.
 */
using System;
using System.Collections.Generic;

namespace AlviVel.Mobile.UI.Services.HockeyApp
{
    public interface IHockeyApp
    {
        void TrackEvent(string eventName);
        void TrackEvent(string eventName, Dictionary<string, string> eventProperties, Dictionary<string, double> eventValues);
        void OpenNativeUrl(string url);
        void TrackException(Exception exception);
    }
}
