using AlviVel.Common.Domain;
using AlviVel.Common.Identification;

namespace AlviVel.Mobile.Messaging
{
    /// <summary>
    /// Message broadcast when a monitor fetch for a dog has finished successfully.
    /// </summary>
    public class BluetoothMonitorFetchedMessage : IMessage
    {
        public Id<Dog> DogId { get; }

        public BluetoothMonitorFetchedMessage(Id<Dog> dogId)
        {
            DogId = dogId;
        }
    }
}
