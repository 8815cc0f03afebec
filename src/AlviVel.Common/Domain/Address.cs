/*
 * Postal address domain object whose id and timestamps go to DomainObject while the seven address
 * parts live in settable properties.
 */
using System;
using Newtonsoft.Json;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Serialisation;

namespace AlviVel.Common.Domain
{
    [TypeQualifierAlias("Address")]
    public class Address : DomainObject
    {
        /// <summary>
        /// JsonConstructor makes Newtonsoft.Json build addresses through this constructor, matching
        /// JSON properties to parameter names; no argument is checked, so any part or either
        /// timestamp may arrive null.
        /// </summary>
        [JsonConstructor]
        public Address(
            Guid               id,
            string             addressLineOne,
            string             addressLineTwo,
            string             addressLineThree,
            string             townOrCity,
            string             countyOrState,
            string             postalCode,
            string             countryAlpha2Code,
            ITraceableTimestamp created,
            ITraceableTimestamp lastModified
        ) : base(id, created, lastModified)
        {
            AddressLineOne     = addressLineOne;
            AddressLineTwo     = addressLineTwo;
            AddressLineThree   = addressLineThree;
            TownOrCity         = townOrCity;
            CountyOrState      = countyOrState;
            PostalCode         = postalCode;
            CountryAlpha2Code  = countryAlpha2Code;
        }

        /// <summary>
        /// Setters are public, so callers can change any part after construction without the
        /// timestamps changing here.
        /// </summary>
        public string AddressLineOne { get; set; }
        public string AddressLineTwo { get; set; }
        public string AddressLineThree { get; set; }
        public string TownOrCity { get; set; }
        public string CountyOrState { get; set; }
        public string PostalCode { get; set; }
        public string CountryAlpha2Code { get; set; }
    }
}
