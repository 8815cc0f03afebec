/*
 * Builds User test values. CreateBuilder sets a new Guid, stamps from an hour ago, agreements
 * accepted an hour ago, default contact details, the name David and default settings. The other
 * members override one field and build.
 */
using System;
using AlviVel.Common.DataGeneration.Builders.Domain;
using AlviVel.Common.Domain;
using AlviVel.Common.DataGeneration.Factories.Support;
using AlviVel.Common.DataGeneration.Factories.Timestamp;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Naming;

namespace AlviVel.Common.DataGeneration.Factories.Domain
{
    public class UserFactory
    {
        public static User Default => CreateBuilder().Build();

        public static User WithEmail(Email email)
        {
            // Only the contact details change, and they come from ContactDetailsFactory with the
            // given email.
            return CreateBuilder().WithContactDetails(ContactDetailsFactory.DefaultWithEmail(email)).Build();
        }

        public static User WithId(Guid id) => CreateBuilder().WithId(id).Build();
        
        public static User WithFullName(Names fullName) => CreateBuilder().WithFullName(fullName).Build();

        /// <summary>
        /// The settings come from UserSettingsFactory.Default, whose user id is its own new Guid,
        /// so it does not match this user's id.
        /// </summary>
        public static UserBuilder CreateBuilder()
        {
            return new UserBuilder()
                .WithId(Guid.NewGuid())
                .WithCreated(TraceableTimestampFactory.ByAppAnHourAgo)
                .WithModified(TraceableTimestampFactory.ByAppAnHourAgo)
                .WithAgreements(UserAgreementsFactory.AllAgreedAnHourAgo)
                .WithContactDetails(ContactDetailsFactory.Default)
                .WithFullName(NamesFactory.David)
                .WithSettings(UserSettingsFactory.Default);
        }
    }
}
