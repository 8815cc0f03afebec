/*
 * Wraps one string in a PhoneNumber on Build, passing it unaltered, or null if WithPhoneNumber was
 * not called.
 */
using AlviVel.Common.Evolution;
using AlviVel.Common.Support;

namespace AlviVel.Common.DataGeneration.Builders.Support
{
    public class PhoneNumberBuilder : IBuilder<PhoneNumber>
    {
        private string _phoneNumber;

        public PhoneNumberBuilder WithPhoneNumber(string phoneNumber)
        {
            _phoneNumber = phoneNumber;
            return this;
        }

        public PhoneNumber Build()
        {
            return new PhoneNumber(_phoneNumber);
        }
    }
}
