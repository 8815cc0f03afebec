/*
 * Creates a referral code for a user with the given Guid, paired with a dog that has a V2 monitor.
 */
using System;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.DataGeneration.Factories.Support;

namespace AlviVel.Common.DataGeneration.Factories.Domain.Life
{
    public static class ReferralCodeFactory
    {
        public static ReferralCode ForBenefactorWithId(Guid benefactorId)
        {
            var benefactor = UserFactory.CreateBuilder().WithId(benefactorId).Build();
            // The dog comes from DogFactory independently, so nothing links it to the benefactor
            // except this code.
            var dog = DogFactory.DogWithV2Monitor;
            return new ReferralCode(benefactor, dog);
        }
    }
}
