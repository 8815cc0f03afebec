/*
 * Holds one address string and passes it to the IeeeAddress constructor on Build; the builder does
 * no format check, and an unset address is null.
 */
using AlviVel.Common.Evolution;
using AlviVel.Common.Support;

namespace AlviVel.Common.DataGeneration.Builders.Support
{
    public class IeeeAddressBuilder : IBuilder<IeeeAddress>
    {
        private string _address;
        public IeeeAddressBuilder WithAddress(string address)
        {
            _address = address;
            return this;
        }

        public IeeeAddress Build()
        {
            return new IeeeAddress(_address);
        }
    }
}
