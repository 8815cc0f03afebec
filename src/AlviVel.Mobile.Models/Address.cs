using AlviVel.Mobile.Models.Base;

namespace AlviVel.Mobile.Models
{
    /// <summary>
    /// A postal address held by the app; a user's address is carried on the user, not saved in
    /// the user table.
    /// </summary>
    public class Address : AlviVelBaseModel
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
