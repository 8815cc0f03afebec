using System;
using System.Collections.Generic;

namespace AlviVel.Common.Legacy.Client.API
{
    /// <summary>
    /// What the server's /Settings answer says about the API and the signed-in account.
    /// </summary>
    public class Settings
    {
        public Version ApiVersion { get; set; }

        /// <summary>
        /// Guid.Empty when the account has no user yet.
        /// </summary>
        public Guid LoggedInUserId { get; set; }

        /// <summary>
        /// "ApiVersion" must be present; "UserId" is left out by the server when there is no user.
        /// </summary>
        public static Settings Parse(Dictionary<string, string> settings)
        {
            return new Settings
            {
                ApiVersion = Version.Parse(settings["ApiVersion"]),
                LoggedInUserId = settings.TryGetValue("UserId", out var userId) ? Guid.Parse(userId) : Guid.Empty
            };
        }
    }
}
