/*
 * Closed set of reasons a fetch can fail, modelled as nested subclasses of an abstract base.
 * Cancelled and Timeout carry no data and are shared single instances. The others carry the
 * monitor's IEEE address, and WrongDog also carries a dog id, so callers can report which monitor
 * was involved.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Support;

namespace AlviVel.Mobile.Monitor.Communication
{
    internal abstract class FetchCommunicationError
    {
        /// <summary>
        /// The protected constructor limits subclasses to the nested ones and other derived types.
        /// </summary>
        protected FetchCommunicationError() { }

        public class Cancelled : FetchCommunicationError
        {
            private Cancelled() { }
            /// <summary>
            /// Private constructors plus this static instance mean callers use Instance rather than
            /// creating new values.
            /// </summary>
            public static Cancelled Instance = new Cancelled();
        }

        public class Timeout : FetchCommunicationError
        {
            private Timeout() { }
            public static Timeout Instance = new Timeout();
        }

        /// <summary>
        /// DogId is the dog the cache linked to this monitor, not the dog the caller targeted.
        /// </summary>
        public class WrongDog : FetchCommunicationError
        {
            public WrongDog(Id<Dog> dogId, IeeeAddress ieeeAddress)
            {
                DogId = dogId;
                IeeeAddress = ieeeAddress;
            }

            public Id<Dog> DogId { get; }
            public IeeeAddress IeeeAddress { get; }
        }

        public class RequiresRePair : FetchCommunicationError
        {
            public RequiresRePair(IeeeAddress ieeeAddress) => IeeeAddress = ieeeAddress;
            public IeeeAddress IeeeAddress { get; }
        }

        public class UnrecognisedMonitor : FetchCommunicationError
        {
            public UnrecognisedMonitor(IeeeAddress ieeeAddress) => IeeeAddress = ieeeAddress;
            public IeeeAddress IeeeAddress { get; }
        }

        public class Unpaired : FetchCommunicationError
        {
            public Unpaired(IeeeAddress ieeeAddress) => IeeeAddress = ieeeAddress;
            public IeeeAddress IeeeAddress { get; }
        }

        public class AlreadyPairedOtherDog : FetchCommunicationError
        {
            public AlreadyPairedOtherDog(IeeeAddress ieeeAddress) => IeeeAddress = ieeeAddress;
            public IeeeAddress IeeeAddress { get; }
        }
    }
}
