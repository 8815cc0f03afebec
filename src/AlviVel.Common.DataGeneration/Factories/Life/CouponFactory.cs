/*
 * Makes a Coupon whose code is a new GUID string, different on each access.
 */
using System;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Support.Naming;

namespace AlviVel.Common.DataGeneration.Factories.Life
{
    public static class CouponFactory
    {
        public static Coupon GuidCode => new Coupon(new NonEmptyString(Guid.NewGuid().ToString()));
    }
}
