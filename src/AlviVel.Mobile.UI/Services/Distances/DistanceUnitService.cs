/*
 * Chooses miles or kilometres from the current culture's region, using the system culture when the
 * accessor returns null.
 */
using AlviVel.Common.Localisation.Culture;
using AlviVel.Common.UnitOfMeasure;
using System.Globalization;

namespace AlviVel.Mobile.UI.Services.Distances
{
    public class DistanceUnitService : IDistanceUnitService
    {
        private ICultureAccessor _cultureAccessor;

        public DistanceUnitService(ICultureAccessor cultureAccessor)
        {
            _cultureAccessor = cultureAccessor;
        }

        public DistanceUnit GetDistanceUnit()
        {

            var culture = _cultureAccessor.GetCurrentCulture() ?? CultureInfo.CurrentCulture;

            // A neutral or unnamed culture has no region for RegionInfo, so kilometres are
            // returned.
            if (culture.IsNeutralCulture || string.IsNullOrEmpty(culture.Name))
            {
                return DistanceUnit.Kilometre;
            }

            var ri = new RegionInfo(culture.Name);

            DistanceUnit distanceUnit = DistanceUnit.Kilometre;

            // Miles for non-metric regions such as en-US and for en-GB; e.g. fr-FR stays in
            // kilometres.
            if (!ri.IsMetric || culture.Name.Equals("en-GB"))
            {
                distanceUnit = DistanceUnit.Mile;
            }

            return distanceUnit;
        }
    }
}
