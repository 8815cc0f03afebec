/*
 * A postcode-only address that requires a non-null postcode and can be deserialised through its
 * constructor. It always reports itself as valid.
 */
using Newtonsoft.Json;
using AlviVel.Common.Serialisation;
using System;
using AlviVel.Common.Shared.Validation;

namespace AlviVel.Common.Support
{
    [TypeQualifierAlias("Address")]
    public class Address : IValidatable
    {
        private readonly string postcode;

        [JsonConstructor]
        public Address(string postcode)
        {
            this.postcode = postcode ?? throw new ArgumentNullException(nameof(postcode));
        }

        public string Postcode => postcode;
        /// <summary>
        /// Fixed at true, so validation never rejects an address, even one with an empty postcode.
        /// </summary>
        public bool IsValid => true;
    }
}
