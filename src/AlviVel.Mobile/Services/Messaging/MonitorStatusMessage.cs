/*
 * Message reporting a monitor status for a dog, with an id, a Status value and the points earned.
 */
using System;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.Messaging
{
    public class MonitorStatusMessage : IMessage
    {
        /// <summary>
        /// Id stays Guid.Empty and Dog stays null.
        /// </summary>
        public MonitorStatusMessage() { }

        public MonitorStatusMessage(Dog dog)
        {
            Dog = dog;
        }

        public MonitorStatusMessage(Guid id, Dog dog)
        {
            Id = id;
            Dog = dog;
        }

        /// <summary>
        /// DogStatus running on the MobileSdk
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Dog currently being processed
        /// </summary>
        public Dog Dog { get; set; }

        /// <summary>
        /// With the parameterless constructor, Result is 0, which matches no named member.
        /// </summary>
        public Status Result { get; set; }

        public int PointsEarned { get; set; }

        /// <summary>
        /// Values do not follow declaration order: RePairing to Removed (121 to 124) sit between
        /// Pairing 120 and Paired 125, and AddDog and PointsFollowingPreviousStatus are 45 and 46.
        /// Members after CalculatingPoints with no value count on from 155, so Active is 156 and
        /// DisconnectingInitial is 170.
        /// </summary>
        public enum Status
        {
            Started = 10,
            Retry = 20,
            Scanning = 30,
            Waiting = 40,
            Found = 50,
            Connecting = 60,
            Connected = 70,
            Reading = 80,
            FoundDog = 90,
            Verifying = 100,
            Syncing = 110,
            Synced = 115,
            Pairing = 120,
            Paired = 125,
            RePairing = 121,
            Erasing = 122,
            Erased = 123,
            Removed = 124,

            Saving = 130,
            Disconnecting = 140,
            Disconnected = 145,
            Finished = 150,
            CalculatingPoints = 155,
            Active,
            Ready,
            CalculateActivityInitial,
            ScanningFound,
            ScanningFinished,
            ConnectingInitial,
            ConnectingEstablished,
            PairingInitial,
            PairingEstablished,
            PairingAgain,
            PairedSuccessfullyRecognised,
            PairedSuccessfullyUnrecognised,
            SyncingInitial,
            SyncingEstablished,
            DisconnectingInitial,
            AddDog = 45,
            PointsFollowingPreviousStatus = 46
        }
    }
}
