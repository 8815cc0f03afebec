/*
 * Builds two fixed sets of types that may be serialised by type name, one for the SDK and one for
 * the service, and turns each set into a type cache. The sets are composed from shared groups:
 * tracked occurrences, tracked objects and a few runtime-typed value types. Some groups are also
 * added in wrapped generic form through WrappedIn, using response or record wrapper types. Beyond
 * responses and the remote-message payloads, the service set also carries creation and deletion
 * records, request types and ExceptionResponse.
 */
using AlviVel.Common.Basic;
using AlviVel.Common.DataSync.Records;
using AlviVel.Common.DataSync.Requests;
using AlviVel.Common.DataSync.Responses;
using AlviVel.Common.Domain.Fetching;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.DistanceCalculation;
using AlviVel.Common.FoodAudit;
using AlviVel.Common.LowBatteryWarnings;
using AlviVel.Common.MonitorErrorLogs;
using AlviVel.Common.PushNotifications;
using AlviVel.Common.RemoteMessaging.Data;
using AlviVel.Common.Typing;
using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Common.Serialisation
{
    public static class TypeCacheProfiles
    {
        private static readonly ReadonlyTypeContainer RuntimeTypedObjects = new TypeContainer()
            .Add<int>()
            .Add<Distance>()
            .ToReadonly();

        private static readonly ReadonlyTypeContainer TrackedOccurrences =
            new TypeContainer()
                .Add<Weight>()
                .Add<Affiliation>()
                .Add<Fetch>()
                .Add<DistanceAdjustment>()
                .Add<AlviVel.Common.Domain.Badges.Badge>()
                .Add<AlviVel.Common.Domain.Life.PointsTransactions.PointsTransaction>()
                .Add<FetchNudgePushNotification>()
                .Add<TierChangePushNotification>()
                .Add<LowBatteryPushNotification>()
                .Add<LostContactPushNotification>()
                .Add<AlviVel.Maybe.Maybe<Voltage>>()
                .Add<MonitorErrorLog>()
                .Add<LowBatteryWarning>()
                .Add<FoodResponseAudit>()
                .ToReadonly();

        private static readonly ReadonlyTypeContainer TrackedObjects = new TypeContainer()
            .Add<WebMembershipBasic>()
            .Add<SubscriptionPlanMembershipBasic>()
            .ToReadonly();

        /// <summary>
        /// The bare TrackedObjects types are left out here; only their ServerToClientDataResponse
        /// forms are added. RuntimeTypedObjects appears only in this set.
        /// </summary>
        public static readonly ReadonlyTypeContainer SdkTypeCollection = new TypeContainer()
            .Add(TrackedOccurrences)
            .Add(TrackedOccurrences.WrappedIn(typeof(OccurrenceResponse<>)))
            .Add(TrackedObjects.WrappedIn(typeof(ServerToClientDataResponse<>)))
            .Add(RuntimeTypedObjects)
            .Add<TierChangeRemoteMessageData>()
            .Add<LowBatteryRemoteMessageData>()
            .Add<LostContactRemoteMessageData>()
            .Add<AcknowledgeResponse>()
            .ToReadonly();

        /// <summary>
        /// Adds the bare tracked objects, the creation and deletion records and the request types
        /// that the SDK set lacks.
        /// </summary>
        public static readonly ReadonlyTypeContainer ServiceTypeCollection =
            new TypeContainer()
                .Add(TrackedOccurrences)
                .Add(TrackedObjects)
                .Add(TrackedOccurrences.WrappedIn(typeof(OccurrenceCreationRecord<>)))
                .Add(TrackedOccurrences.WrappedIn(typeof(OccurrenceDeletionRecord<>)))
                .Add(TrackedObjects.WrappedIn(typeof(CreationRecord<>)))
                .Add<TierChangeRemoteMessageData>()
                .Add<LowBatteryRemoteMessageData>()
                .Add<LostContactRemoteMessageData>()
                .Add<SingleItemRequest>()
                .Add<OccurrenceRangeRequest>()
                .Add<WeightOccurrenceRangeRequest>()
                .Add(TrackedOccurrences.WrappedIn(typeof(OccurrenceResponse<>)))
                .Add(TrackedObjects.WrappedIn(typeof(ServerToClientDataResponse<>)))
                .Add<AcknowledgeResponse>()
                .Add<ExceptionResponse>()
                .ToReadonly();

        /// <summary>
        /// Static field initialisers run in textual order, so each cache must stay below the
        /// collection it reads; if it were moved above, it would read a null collection.
        /// </summary>
        public static readonly TypeCache Sdk = SdkTypeCollection.ToCache();

        public static readonly TypeCache Service = ServiceTypeCollection.ToCache();
    }
}
