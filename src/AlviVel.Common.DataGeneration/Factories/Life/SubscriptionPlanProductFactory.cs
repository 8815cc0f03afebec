/*
 * Holds three shared subscription plan products, each with a fixed Guid, a store identifier and a
 * count.
 */
namespace AlviVel.Common.DataGeneration.Factories.Life
{
    using System;
    using AlviVel.Common.Support.Life;

    public static class SubscriptionPlanProductFactory
    {
        /// <summary>
        /// These are static fields, not properties, so they are created once and every caller gets
        /// the same instances. The third argument is 1, 2 and 3, in step with the field names.
        /// </summary>
        public static SubscriptionPlanProduct OneDog = new SubscriptionPlanProduct(Guid.Parse("23da7ba4-4dd2-4b7d-b2e5-9ecb5da66c4d"), "com.pitpatpet.alvivel.one", 1);
        public static SubscriptionPlanProduct TwoDog = new SubscriptionPlanProduct(Guid.Parse("07d8a5d9-e805-4494-8975-9f7bc76461a0"), "com.pitpatpet.alvivel.two", 2);
        public static SubscriptionPlanProduct ThreeDog = new SubscriptionPlanProduct(Guid.Parse("2974f171-b8b0-4b72-be89-2031b1c6efe0"), "com.pitpatpet.alvivel.three", 3);
    }
}
