/*
 * Provides one fixed phone number for tests, built directly or through a builder that callers can
 * adjust first.
 */
using AlviVel.Common.DataGeneration.Builders.Support;
using AlviVel.Common.Support;

namespace AlviVel.Common.DataGeneration.Factories
{
    public class PhoneNumberFactory
    {
        public static PhoneNumber Fictional => GetBuilder.Build();

        public static PhoneNumberBuilder GetBuilder => new PhoneNumberBuilder()
                                                     .WithPhoneNumber("01632960123");
    }
}
