/*
 * Turns a map of string keys and values into a typed settings object, parsing each value as a
 * version, a GUID or an integer.
 */
using System;
using System.Collections.Generic;

namespace AlviVel.Common.Client.API
{
    public class Settings
    {
        public Version ApiVersion { get; set; }
        public Guid LoggedInUserId { get; set; }
        public int LoggedInUserDogCount { get; set; }
        public int TotalUsers { get; set; }

        /// <summary>
        /// A missing ApiVersion key throws; a missing UserId gives Guid.Empty, and a missing count
        /// gives -1. Malformed values throw from the Parse calls.
        /// </summary>
        public static Settings Parse(Dictionary<string, string> dict)
        {
            Settings s = new Settings
            {
                ApiVersion = Version.Parse(dict["ApiVersion"]),
                LoggedInUserId = dict.ContainsKey("UserId") ? Guid.Parse(dict["UserId"]) : default,
                LoggedInUserDogCount = dict.ContainsKey("UserDogTotal") ? int.Parse(dict["UserDogTotal"]) : -1,
                TotalUsers = dict.ContainsKey("TotalUsers") ? int.Parse(dict["TotalUsers"]) : -1

            };
            return s;
        }
    }
}
