/*
 * Builds default ContactDetails from the email, phone and address factories, wrapping the phone
 * number and address as optional values through ToMaybe.
 */
using AlviVel.Common.DataGeneration.Factories.Support;
using AlviVel.Common.Domain;
using AlviVel.Maybe;

namespace AlviVel.Common.DataGeneration.Factories
{
    public static class ContactDetailsFactory
    {
        /// <summary>
        /// Reads Default only to borrow its mobile number and address, so each call also builds a
        /// fresh address with a new Id and discards the default email.
        /// </summary>
        public static ContactDetails DefaultWithEmail(Common.Support.Email email)
        {
            return new ContactDetails(
                                      email,
                                      Default.MobileNumber,
                                      Default.Address);
        }

        public static ContactDetails Default => new ContactDetails(
                                                                    EmailFactory.TestEmail,
                                                                    PhoneNumberFactory.Fictional.ToMaybe(),
                                                                    AddressFactory.FictionalCambridge.ToMaybe());
    }
}
