/*
 * Checks that a HashSet of UserAgreements treats two agreements with the same id as one key, even
 * though their marketing consent differs and each is built with its own new fourth Guid and its
 * own reading of the platform clock.
 */
using System;
using System.Collections.Generic;
using AlviVel.Common.Domain;
using AlviVel.Common.Shared;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Common.Timestamp;
using Xunit;

namespace AlviVel.Tests.Common
{
    public class UserAgreementsTests
    {
        private static UserAgreements Agreements(Guid id, bool marketing)
        {
            var at = new PlatformTime().UtcNow;
            var stamp = new TraceableTimestamp(ApplicationComponent.App, at);
            return new UserAgreements(id, stamp, stamp, Guid.NewGuid(), false, new Consent(at, true), new Consent(at, true), new Consent(at, marketing));
        }

        // Equal agreements (same id, the marketing consent since changed) are one key in a set.
        [Fact]
        public void AnAgreementWithTheSameIdIsFoundInASet()
        {
            var id = Guid.NewGuid();
            var set = new HashSet<UserAgreements> { Agreements(id, false) };

            Assert.Contains(Agreements(id, true), set);
        }
    }
}
