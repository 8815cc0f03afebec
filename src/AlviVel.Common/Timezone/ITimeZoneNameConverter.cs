namespace AlviVel.Common.Timezone
{
    public interface ITimeZoneNameConverter
    {
        /// <summary>
        /// Returns true if the time zone name can be converted.
        /// </summary>
        bool IsConvertibleTimeZoneName(string timeZoneName);

        /// <summary>
        /// Converts a time zone name.
        /// </summary>
        /// <returns>the converted time zone name</returns>
        string ConvertTimeZoneName(string timeZoneName);

        /// <summary>
        /// Tries to convert a time zone name.
        /// </summary>
        /// <param name="windows">the converted time zone name</param>
        bool TryConvertTimeZoneName(string timeZoneName, out string windows);
    }
}
