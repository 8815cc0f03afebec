/*
 * Provides one fixed test email address, either built or as a builder that callers can change
 * before Build.
 */
using AlviVel.Common.DataGeneration.Builders.Support;
using AlviVel.Common.Support;

namespace AlviVel.Common.DataGeneration.Factories
{
    public static class EmailFactory
    {
        public static Email TestEmail => GetBuilder.Build();

        public static EmailBuilder GetBuilder => new EmailBuilder()
                                               .WithEmail("testemail@testmail.example");
    }
}
