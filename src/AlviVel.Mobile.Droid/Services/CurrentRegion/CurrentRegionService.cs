/*
 * Reports the device's current region as the two-letter ISO code from .NET's
 * RegionInfo.CurrentRegion.
 */
using System.Globalization;
using AlviVel.Mobile.ContentRestriction.Location;

namespace AlviVel.Mobile.Droid.Services.CurrentRegion
{
    public class CurrentRegionService : ICurrentRegionService
    {
        public string CurrentRegionTwoLetterCountryCode => RegionInfo.CurrentRegion.TwoLetterISORegionName;
    }
}
