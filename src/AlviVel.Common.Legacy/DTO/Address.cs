/*
 * A postal address record that inherits Id, CreatedAt and LastModified from BaseAuditDTO; a User
 * holds one, and Addresses lists them per postal code.
 */
namespace AlviVel.Common.Legacy.DTO
{
    public class Address : BaseAuditDTO
    {
        public string AddressLineOne { get; set; }

        public string AddressLineTwo { get; set; }

        public string AddressLineThree { get; set; }

        public string TownOrCity { get; set; }

        public string CountyOrState { get; set; }

        public string PostalCode { get; set; }

        /// <summary>
        /// ISO 3166 two-letter code, e.g. "GB".
        /// </summary>
        public string CountryAlpha2Code { get; set; }
    }
}
