namespace AlviVel.Mobile.Utilities
{
    using System;
    using System.Collections.Generic;
    using IoC;
    using Services.Database;
    using Services.HockeyApp;

    /// <summary>
    /// HockeyApp helper.
    /// </summary>
    public static class HockeyAppHelper
    {
        /// <summary>
        /// Identifies traits based on collected device database.
        /// </summary>
        /// <param name="database">Database.</param>
        public static void IdentifyTraits(AlviVelDatabase database)
        {
            throw new Exception("not implemented yet");
        }

        /// <summary>
        /// Logs event with no properties.
        /// </summary>
        /// <param name="eventName">Event name.</param>
        public static void LogEvent(string eventName)
        {
            // If the resolved IHockeyApp is null, the event is dropped without an error.
            AlviVelIoC.Resolve<IHockeyApp>()?.TrackEvent(eventName);
        }

        /// <summary>
        /// Logs event with optional properties.
        /// </summary>
        /// <param name="eventName">Event name.</param>
        /// <param name="eventProperties">Event properties.</param>
        /// <param name="eventValues">Event values.</param>
        public static void LogEvent(string eventName, Dictionary<string, string> eventProperties, Dictionary<string,double> eventValues)
        {
            // Same null handling as above. Both dictionaries are passed on unchanged, and null
            // handling is left to the implementation.
            AlviVelIoC.Resolve<IHockeyApp>()?.TrackEvent(eventName, eventProperties, eventValues);
        }
    }
}
