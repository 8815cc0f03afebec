/*
 * Gives a default legacy User and a preset UserBuilder with fixed text fields and consent flags.
 */
namespace AlviVel.Common.DataGeneration.Factories.Legacy.Dto
{
    using System;
    using Builders.Legacy.Dto;
    using Common.Legacy.DTO;
    using AlviVel.Common.DataGeneration.Factories.Time;

    public static class UserFactory
    {
        public static User Default => CreateBuilder().Build();

        public static UserBuilder CreateBuilder()
        {
            // One time value is read once and used for every timestamp, so created, modified and
            // all consent times are equal.
            var now = UtcTimeFactory.Now;
            return new UserBuilder()
                .WithId(Guid.NewGuid())
                .WithCreatedAt(now)
                .WithLastModified(now)
                .WithCulture("en-GB")
                .WithDoNotNudge(true)
                .WithEmail("test@testmail.example")
                .WithFirstName("Test")
                .WithLastName("Test")
                .WithMarketingConsentedToAt(now)
                .WithMobileNumber("1234")
                .WithPostalCode("CB")
                .WithPrivacyPolicyUnderstoodAt(now)
                .WithTermsOfUseAgreedToAt(now)
                .WithTermsAgreed(true);
        }
    }
}
