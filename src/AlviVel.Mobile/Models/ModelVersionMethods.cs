using System.Text.RegularExpressions;
using AlviVel.Common.Shared.Enums;

namespace AlviVel.Mobile.Models
{
    /// <summary>
    /// Reads the monitor model from the model number text the monitor reports.
    /// </summary>
    public static class ModelVersionMethods
    {
        /// <summary>
        /// The model is the two digits that follow "PP", so "AVPP02" gives PP02. Text without them,
        /// or with "00", gives Unknown.
        /// </summary>
        public static MonitorModelVersion Parse(string modelNumber)
        {
            var match = Regex.Match(modelNumber ?? string.Empty, @"(?<=PP)([0-9]{2})");
            if (match.Success)
            {
                var number = int.Parse(match.Value);
                if (number > 0)
                {
                    return (MonitorModelVersion)number;
                }
            }

            return MonitorModelVersion.Unknown;
        }
    }
}
