// Stands in for the Android head's CurrentRegionService (AlviVel.Mobile.Droid): the region of the machine's current culture (LC_ALL=en_GB.UTF-8 gives GB).
using System.Globalization;
using AlviVel.Mobile.ContentRestriction.Location;

namespace AlviVel.Mobile.Headless.Services
{
    public class HeadlessCurrentRegionService : ICurrentRegionService
    {
        public string CurrentRegionTwoLetterCountryCode => RegionInfo.CurrentRegion.TwoLetterISORegionName;
    }
}
