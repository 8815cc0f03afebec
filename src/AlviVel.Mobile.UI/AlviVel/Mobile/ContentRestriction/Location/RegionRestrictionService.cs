namespace AlviVel.Mobile.ContentRestriction.Location
{
    /// <summary>
    /// Reads the region on every call, so a change of device region takes effect at the next check.
    /// An unknown region is not on the whitelist, so it is refused.
    /// </summary>
    public class RegionRestrictionService : IRegionRestrictionService
    {
        private readonly ICurrentRegionService _currentRegionService;
        private readonly IRegionWhitelist _regionWhitelist;

        public RegionRestrictionService(ICurrentRegionService currentRegionService, IRegionWhitelist regionWhitelist)
        {
            _currentRegionService = currentRegionService;
            _regionWhitelist = regionWhitelist;
        }

        public bool AllowsAccess()
        {
            var region = _currentRegionService.CurrentRegionTwoLetterCountryCode;

            return !string.IsNullOrEmpty(region) && _regionWhitelist.Contains(region);
        }
    }
}
