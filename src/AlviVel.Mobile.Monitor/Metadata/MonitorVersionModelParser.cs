/*
 * Maps a model string to a MonitorModelVersion using the first two digits that directly follow
 * "PP". For example, "XPP03" gives 3. "PP00" and strings with no match give Unknown.
 */
using System.Text.RegularExpressions;
using AlviVel.Common.Shared.Enums;

namespace AlviVel.Mobile.Monitor.Metadata
{
    class MonitorVersionModelParser : IMonitorVersionModelParser
    {
        public MonitorModelVersion Parse(string modelString)
        {
            var match = Regex.Match(modelString, @"(?<=PP)([0-9]{2})");
            if (match.Success)
            {
                var number = int.Parse(match.Value);
                if (number > 0)
                {
                    // The cast does not check that the number names a defined enum member.
                    return (MonitorModelVersion) number;
                }
            }

            return MonitorModelVersion.Unknown;
        }
    }
}
