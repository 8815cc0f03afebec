using System.Globalization;
using AlviVel.Common.Legacy.Enums;

namespace AlviVel.Mobile.ViewModels
{
    public partial class DistanceViewModel
    {
        private const double MilesPerKilometre = 0.621371192;

        /// <summary>
        /// The distance in the display unit; the stored value is in kilometres.
        /// </summary>
        public double DistanceValue => _unit == DistanceUnit.Mile ? _distance * MilesPerKilometre : _distance;

        public string UnitAsString => _unit == DistanceUnit.Mile
            ? Resources.CommonResources.MilePlural
            : Resources.CommonResources.Kilometre;

        /// <summary>
        /// Formats with the current culture; {0} is the distance text and {1} the unit.
        /// </summary>
        public string ToString(string format)
        {
            return ToString(format, CultureInfo.CurrentCulture);
        }
    }
}
