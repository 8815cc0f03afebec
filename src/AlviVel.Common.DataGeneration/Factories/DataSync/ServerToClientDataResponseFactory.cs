/*
 * Builds ServerToClientDataResponse test values. Each holds exactly one item from another factory,
 * turned into a list by ToSingleItemList, together with the flag true.
 */
using AlviVel.Common.Basic;
using AlviVel.Common.DataGeneration.Factories.Basic;
using AlviVel.Common.DataSync.Responses;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Support;
using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Common.DataGeneration.Factories.DataSync
{
    using Shared.Extensions;
    
    public static class ServerToClientDataResponseFactory
    {
        /// <summary>
        /// Each call makes a new response, and the weight occurrence inside is stamped with the
        /// current time at that call.
        /// </summary>
        public static ServerToClientDataResponse<Occurrence<Weight>> WeightOccurrenceResponse()
            => new ServerToClientDataResponse<Occurrence<Weight>>(
                OccurrenceFactory.WeightNow.ToSingleItemList(), true);
        
        /// <summary>
        /// The membership comes from WebMembershipBasicFactory.BeyondMinimumTerm. The subscription
        /// plan response below uses SubscriptionPlanMembershipBasicFactory.Active the same way.
        /// </summary>
        public static ServerToClientDataResponse<WebMembershipBasic> WebMembershipResponse()
            => new ServerToClientDataResponse<WebMembershipBasic>(
                WebMembershipBasicFactory.BeyondMinimumTerm.ToSingleItemList(), true);

        public static ServerToClientDataResponse<SubscriptionPlanMembershipBasic> SubscriptionPlanMembershipResponse()
            => new ServerToClientDataResponse<SubscriptionPlanMembershipBasic>(
                SubscriptionPlanMembershipBasicFactory.Active.ToSingleItemList(), true);
    }
}
