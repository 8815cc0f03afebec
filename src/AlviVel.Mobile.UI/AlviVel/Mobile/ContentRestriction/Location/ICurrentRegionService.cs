namespace AlviVel.Mobile.ContentRestriction.Location
{
    /// <summary>
    /// The region the device is set to, supplied by the platform head.
    /// </summary>
    public interface ICurrentRegionService
    {
        /// <summary>
        /// ISO 3166 two-letter code, for example "GB".
        /// </summary>
        string CurrentRegionTwoLetterCountryCode { get; }
    }
}
