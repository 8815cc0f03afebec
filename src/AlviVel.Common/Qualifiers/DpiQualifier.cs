namespace AlviVel.Common.Qualifiers
{
    /// <summary>
    /// A DPI qualifier for identifying assets.
    /// </summary>
    public enum DpiQualifier
    {
        /// <summary>
        /// The order is from no DPI up to the highest density.
        /// </summary>
        Nodpi,
        Ldpi,
        Mdpi,
        Hdpi,
        Xhdpi,
        Xxhdpi,
        Xxxhdpi
    }
}
