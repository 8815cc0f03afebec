/*
 * DogNotifications keeps the push notifications recorded for one dog, split into four time series
 * by notification type: fetch nudges, tier changes, low battery and lost contact. The dog's id is
 * passed to DomainObject as this object's own id. AddPushNotification is the single entry point
 * for recording a new notification. It picks the series from the notification's runtime type and
 * has a TrackingUpdater produce an Update<DogNotifications> aimed at that series. The method
 * itself assigns no field.
 */
using AlviVel.Common.Collections;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.PushNotifications;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Support;
using AlviVel.Common.UpdateTracking;
using System;

namespace AlviVel.Common.Domain.Notification
{
    /// <summary>
    /// Sealed, so no subclass can add series that the switch in AddPushNotification would not
    /// cover.
    /// </summary>
    [TypeQualifierAlias("DogNotifications")]
    public sealed class DogNotifications : DomainObject
    {
        /// <summary>
        /// A null series or timestamp throws ArgumentNullException before any field is set, though
        /// base has already been handed created and modified; empty series are accepted.
        /// </summary>
        public DogNotifications(
            Guid dogId,
            TimeSeries<FetchNudgePushNotification, Occurrence<FetchNudgePushNotification>> fetchNudges,
            TimeSeries<TierChangePushNotification, Occurrence<TierChangePushNotification>> tierChanges,
            TimeSeries<LowBatteryPushNotification, Occurrence<LowBatteryPushNotification>> lowBatteryNotifications,
            TimeSeries<LostContactPushNotification, Occurrence<LostContactPushNotification>> lostContactNotifications,
            ITraceableTimestamp created, ITraceableTimestamp modified)
            : base(dogId, created, modified)
        {
            if (fetchNudges == null)
            {
                throw new ArgumentNullException(nameof(fetchNudges), "[NullGuard] fetchNudges is null.");
            }

            if (tierChanges == null)
            {
                throw new ArgumentNullException(nameof(tierChanges), "[NullGuard] tierChanges is null.");
            }

            if (lowBatteryNotifications == null)
            {
                throw new ArgumentNullException(nameof(lowBatteryNotifications), "[NullGuard] lowBatteryNotifications is null.");
            }

            if (lostContactNotifications == null)
            {
                throw new ArgumentNullException(nameof(lostContactNotifications), "[NullGuard] lostContactNotifications is null.");
            }

            if (created == null)
            {
                throw new ArgumentNullException(nameof(created), "[NullGuard] created is null.");
            }

            if (modified == null)
            {
                throw new ArgumentNullException(nameof(modified), "[NullGuard] modified is null.");
            }

            fetchNudges_ = fetchNudges;
            tierChanges_ = tierChanges;
            lowBatteryNotifications_ = lowBatteryNotifications;
            lostContactNotifications_ = lostContactNotifications;
        }

        /// <summary>
        /// The four series fields are set once in the constructor and read back through their
        /// getters, which AddPushNotification names in its selectors.
        /// </summary>
        private readonly TimeSeries<FetchNudgePushNotification, Occurrence<FetchNudgePushNotification>> fetchNudges_;
        
        public TimeSeries<FetchNudgePushNotification, Occurrence<FetchNudgePushNotification>> FetchNudges
        {
            get
            {
                return fetchNudges_ ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Collections.TimeSeries`2<AlviVel.Common.PushNotifications.FetchNudgePushNotification,AlviVel.Common.Support.Occurrence`1<AlviVel.Common.PushNotifications.FetchNudgePushNotification>> AlviVel.Common.Domain.Notification.DogNotifications::FetchNudges()' is null.");
            }
        }
        
        private readonly TimeSeries<TierChangePushNotification, Occurrence<TierChangePushNotification>> tierChanges_;
        
        public TimeSeries<TierChangePushNotification, Occurrence<TierChangePushNotification>> TierChanges
        {
            get
            {
                return tierChanges_ ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Collections.TimeSeries`2<AlviVel.Common.PushNotifications.TierChangePushNotification,AlviVel.Common.Support.Occurrence`1<AlviVel.Common.PushNotifications.TierChangePushNotification>> AlviVel.Common.Domain.Notification.DogNotifications::TierChanges()' is null.");
            }
        }
        
        private readonly TimeSeries<LowBatteryPushNotification, Occurrence<LowBatteryPushNotification>> lowBatteryNotifications_;
        
        public TimeSeries<LowBatteryPushNotification, Occurrence<LowBatteryPushNotification>> LowBatteryNotifications
        {
            get
            {
                return lowBatteryNotifications_ ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Collections.TimeSeries`2<AlviVel.Common.PushNotifications.LowBatteryPushNotification,AlviVel.Common.Support.Occurrence`1<AlviVel.Common.PushNotifications.LowBatteryPushNotification>> AlviVel.Common.Domain.Notification.DogNotifications::LowBatteryNotifications()' is null.");
            }
        }
        
        private readonly TimeSeries<LostContactPushNotification, Occurrence<LostContactPushNotification>> lostContactNotifications_;
        
        public TimeSeries<LostContactPushNotification, Occurrence<LostContactPushNotification>> LostContactNotifications
        {
            get
            {
                return lostContactNotifications_ ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Collections.TimeSeries`2<AlviVel.Common.PushNotifications.LostContactPushNotification,AlviVel.Common.Support.Occurrence`1<AlviVel.Common.PushNotifications.LostContactPushNotification>> AlviVel.Common.Domain.Notification.DogNotifications::LostContactNotifications()' is null.");
            }
        }

        /// <summary>
        /// It hands trackingUpdater.Update this object, a lambda selecting the target series, and
        /// the notification, then returns the Update that call yields. T only requires a
        /// PushNotification; dispatch uses the runtime type, so a TierChangePushNotification passed
        /// with T = PushNotification still goes to TierChanges.
        /// </summary>
        public Update<DogNotifications> AddPushNotification<T>(T pushNotification, TrackingUpdater trackingUpdater)
            where T : PushNotification
        {
            if (pushNotification == null)
            {
                throw new ArgumentNullException(nameof(pushNotification), "[NullGuard] pushNotification is null.");
            }

            if (trackingUpdater == null)
            {
                throw new ArgumentNullException(nameof(trackingUpdater), "[NullGuard] trackingUpdater is null.");
            }

            Update<DogNotifications>? update;

            // Type patterns are tried top to bottom and the first match wins. Each one binds the
            // argument as its concrete type, so the value passed on has the same element type as
            // the selected series.
            switch (pushNotification)
            {
                // Passing a selector rather than the FetchNudges value itself lets the updater
                // reach the series from the DogNotifications instance it is given.
                case FetchNudgePushNotification pushNotif:
                    update = trackingUpdater.Update(this, dog => dog.FetchNudges, pushNotif);
                    break;
                case TierChangePushNotification pushNotif:
                    update = trackingUpdater.Update(this, dog => dog.TierChanges, pushNotif);
                    break;
                case LowBatteryPushNotification pushNotif:
                    update = trackingUpdater.Update(this, dog => dog.LowBatteryNotifications, pushNotif);
                    break;
                case LostContactPushNotification pushNotif:
                    update = trackingUpdater.Update(this, dog => dog.LostContactNotifications, pushNotif);
                    break;
                // Any other PushNotification subtype throws NotImplementedException. Supporting a
                // new type needs a series, a constructor argument, a getter and a case here.
                default: throw new NotImplementedException();
            }

            // A null result from the updater is turned into InvalidOperationException instead of
            // being returned.
            return update ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.UpdateTracking.Update`1<AlviVel.Common.Domain.Notification.DogNotifications> AlviVel.Common.Domain.Notification.DogNotifications::AddPushNotification(T,AlviVel.Common.UpdateTracking.TrackingUpdater)' is null.");
        }
    }
}
