/*
 * Message that carries the monitor from a fully successful attach or replace to its subscribers.
 */
using AlviVel.Common.Monitors;
using AlviVel.Mobile.Messaging;
using AlviVel.Maybe;

namespace AlviVel.Mobile.UI.PageModels.Monitor.Pair.Location
{
    public class LocationPairMessage : IMessage
    {
        public LocationPairMessage(Maybe<DogMonitor> maybeDogMonitor)
        {
            MaybeDogMonitor = maybeDogMonitor;
        }

        public Maybe<DogMonitor> MaybeDogMonitor { get; }
    }
}
