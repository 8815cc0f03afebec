/*
 * Creates a UserBasic named Test User, composed from the agreements, contact details and settings
 * factories. It uses either current timestamps or a timestamp the caller supplies.
 */
using System;
using AlviVel.Common.Basic;
using AlviVel.Common.DataGeneration.Builders.Basic;
using AlviVel.Common.DataGeneration.Factories.Timestamp;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Support.Naming;
using AlviVel.Maybe;

namespace AlviVel.Common.DataGeneration.Factories.Basic
{
    public static class UserBasicFactory
    {
        public static UserBasic TestUserCreatedNow => TestUserCreatedAt(TraceableTimestampFactory.ByAppAtNow);

        /// <summary>
        /// The one timestamp is used for both Created and Modified. The nested agreements, contact
        /// details and settings keep the timestamps their own factories give them, so they need not
        /// match it.
        /// </summary>
        public static UserBasic TestUserCreatedAt(ITraceableTimestamp createdAndModified)
        {
            return new UserBasicBuilder()
                .WithId(Guid.NewGuid())
                .WithFullName(new Names("Test", "User"))
                .WithCreated(createdAndModified)
                .WithModified(createdAndModified)
                .WithAgreements(UserAgreementsBasicFactory.AllAgreed)
                .WithContactDetails(ContactDetailsBasicFactory.TestDetails)
                .WithSettings(UserSettingBasicFactory.Default)
                .Build();
        }
    }
}
