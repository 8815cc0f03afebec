/*
 * Builds SingleItemRequest values that ask for one item by Id, typed as a web membership or a
 * subscription plan membership.
 */
using System;
using AlviVel.Common.Basic;
using AlviVel.Common.DataSync.Requests;
using AlviVel.Common.Serialisation;

namespace AlviVel.Common.DataGeneration.Factories.DataSync
{
    public static class SingleItemRequestFactory
    {
        /// <summary>
        /// The caller's id is passed through unchanged, and only the TypeQualifier differs between
        /// the two methods.
        /// </summary>
        public static SingleItemRequest ForMembership(Guid id) 
            => new SingleItemRequest(
                id, 
                new TypeQualifier(typeof(WebMembershipBasic)));
        
        public static SingleItemRequest ForSubscriptionPlanMembership(Guid id) 
            => new SingleItemRequest(
                id, 
                new TypeQualifier(typeof(SubscriptionPlanMembershipBasic)));
    }
}
