/*
 * Dictionary payload for one cloud message; every instance starts with a Version entry.
 */
using System.Collections.Generic;

namespace AlviVel.Mobile.Services.LegacyIotHub
{
    public class CloudData : Dictionary<string, object>
    {
        private const string CURRENT_VERSION = "1.00";

        public CloudData()
        {
            Add("Version", CURRENT_VERSION);
        }
    }
}
