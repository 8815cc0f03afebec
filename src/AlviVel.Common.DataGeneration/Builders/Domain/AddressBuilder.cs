/*
 * Creates an Address from an id, up to eight text parts and two timestamps. Each With method
 * stores its argument unchanged and returns the builder for chaining; there is no trimming and no
 * check of the postal code or the two-letter country code. Build passes everything to the Address
 * constructor, and any string that was never set is passed as null.
 */
using System;
using AlviVel.Common.Domain;
using AlviVel.Common.Evolution;
using AlviVel.Common.Interfaces.Timestamp;

namespace AlviVel.Common.DataGeneration.Builders.Domain
{
    public class AddressBuilder : IBuilder<Address>
    {
        private Guid _id;
        /// <summary>
        /// The three address lines are independent. Leaving lines two and three unset is allowed
        /// here, and null is sent for them.
        /// </summary>
        private string _addressLineOne;
        private string _addressLineTwo;
        private string _addressLineThree;
        private string _townOrCity;
        private string _countyOrState;
        private string _postalCode;
        /// <summary>
        /// Stored as given; a value such as "GB" is not checked for length or letter case.
        /// </summary>
        private string _countryAlpha2Code;
        private ITraceableTimestamp _created;
        private ITraceableTimestamp _lastModified;

        public AddressBuilder WithId(Guid id)
        {
            _id = id;
            return this;
        }

        public AddressBuilder WithAddressLineOne(string addressLineOne)
        {
            _addressLineOne = addressLineOne;
            return this;
        }

        public AddressBuilder WithAddressLineTwo(string addressLineTwo)
        {
            _addressLineTwo = addressLineTwo;
            return this;
        }

        public AddressBuilder WithAddressLineThree(string addressLineThree)
        {
            _addressLineThree = addressLineThree;
            return this;
        }

        public AddressBuilder WithTownOrCity(string townOrCity)
        {
            _townOrCity = townOrCity;
            return this;
        }

        public AddressBuilder WithCountyOrState(string countyOrState)
        {
            _countyOrState = countyOrState;
            return this;
        }

        public AddressBuilder WithPostalCode(string postalCode)
        {
            _postalCode = postalCode;
            return this;
        }

        public AddressBuilder WithCountryAlpha2Code(string countryAlpha2Code)
        {
            _countryAlpha2Code = countryAlpha2Code;
            return this;
        }

        public AddressBuilder WithCreated(ITraceableTimestamp created)
        {
            _created = created;
            return this;
        }

        public AddressBuilder WithLastModified(ITraceableTimestamp lastModified)
        {
            _lastModified = lastModified;
            return this;
        }

        public Address Build()
        {
            // The ten arguments, eight of them strings, are matched by position, so this order
            // must mirror the Address constructor. Exchanging townOrCity and countyOrState, for
            // example, would compile without complaint.
            return new Address(_id, _addressLineOne, _addressLineTwo, _addressLineThree, _townOrCity, _countyOrState, _postalCode, _countryAlpha2Code, _created, _lastModified);
        }
    }
}
