namespace AlviVel.Mobile.Utilities.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// The first letter alone, in upper case ("monday" gives "M"). Throws on null or empty.
        /// </summary>
        public static string FirstLetterUpper(this string str)
        {
            return str.Substring(0, 1).ToUpper();
        }
    }
}
