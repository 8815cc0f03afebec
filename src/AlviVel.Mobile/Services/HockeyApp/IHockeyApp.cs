/*
 * Event and crash reporting. Events can carry optional string properties and numeric values,
 * exceptions can be tracked, and a native URL can be opened.
 */
using System;
using System.Collections.Generic;

namespace AlviVel.Mobile.Services.HockeyApp
{
    public interface IHockeyApp
    {
        void TrackEvent(string eventName);
        void TrackEvent(string eventName, Dictionary<string, string> eventProperties, Dictionary<string, double> eventValues);
        void OpenNativeUrl(string url);
        void TrackException(Exception exception);
    }
}
