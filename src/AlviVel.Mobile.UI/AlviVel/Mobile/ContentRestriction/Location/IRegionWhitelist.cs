namespace AlviVel.Mobile.ContentRestriction.Location
{
    /// <summary>
    /// The regions in which restricted content (Food, Insurance, Life, JoinNow and adverts) may be shown.
    /// </summary>
    public interface IRegionWhitelist
    {
        bool Contains(string twoLetterCountryCode);
    }
}
