/*
 * Makes ShopTransaction test values from a start date, an optional coupon and a renewal or
 * non-renewal order definition; the parameterless members take their date by passing
 * UtcTimeFactory.PlatformNow through DateFactory.GmtDateForUtcTime.
 */
using AlviVel.Common.DataGeneration.Factories.Life;
using AlviVel.Common.DataGeneration.Factories.Time;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Support.Life;
using AlviVel.Common.Time;
using AlviVel.Maybe;

namespace AlviVel.Common.DataGeneration.Factories.Support.Life
{
    public static class ShopTransactionFactory
    {
        public static ShopTransaction StandardRenewalGmtTodayNoCouponStarting(Date startedAt)
        {
            // Uses Nothing for the coupon, like StandardRenewalGmtTodayNoCoupon, but starts on the
            // given date.
            return new ShopTransaction(startedAt, Maybe<Coupon>.Nothing, ShopOrderDefinitionFactory.Renewal);
        }

        public static ShopTransaction StandardRenewalGmtTodayNoCoupon =>
            new ShopTransaction(DateFactory.GmtDateForUtcTime(UtcTimeFactory.PlatformNow), Maybe<Coupon>.Nothing, ShopOrderDefinitionFactory.Renewal);

        public static ShopTransaction StandardRenewalGmtTodayWithCoupon =>
            new ShopTransaction(DateFactory.GmtDateForUtcTime(UtcTimeFactory.PlatformNow), CouponFactory.GuidCode.ToMaybe(), ShopOrderDefinitionFactory.Renewal);

        /// <summary>
        /// Both non-renewal members carry a coupon whose code is a new GUID on each access.
        /// </summary>
        public static ShopTransaction NonRenewalGmtToday =>
            new ShopTransaction(DateFactory.GmtDateForUtcTime(UtcTimeFactory.PlatformNow), CouponFactory.GuidCode.ToMaybe(), ShopOrderDefinitionFactory.NonRenewal);

        public static ShopTransaction NonRenewalGmtTodayStarting(Date startedAt) =>
            new ShopTransaction(startedAt, CouponFactory.GuidCode.ToMaybe(), ShopOrderDefinitionFactory.NonRenewal);
    }
}
