namespace AlviVel.Common.Legacy.DTO
{
    public class Country
    {
        public string Alpha2Code { get; set; }

        /// <summary>
        /// In the language the list was requested in.
        /// </summary>
        public string CountryName { get; set; }
    }
}
