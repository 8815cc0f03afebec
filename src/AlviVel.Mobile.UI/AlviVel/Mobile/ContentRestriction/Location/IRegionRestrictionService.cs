namespace AlviVel.Mobile.ContentRestriction.Location
{
    public interface IRegionRestrictionService
    {
        /// <summary>
        /// True only when the device's current region is on the whitelist.
        /// </summary>
        bool AllowsAccess();
    }
}
