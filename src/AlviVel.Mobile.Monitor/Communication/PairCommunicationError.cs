/*
 * Closed set of reasons a pairing attempt can fail, modelled as nested subclasses of an abstract
 * base. Cancelled, Timeout and ForcePairDifferentMonitor carry no data and are shared single
 * instances. AlreadyPairedOtherDog carries the monitor's IEEE address, and AlreadyPairedMyDog also
 * carries the dog it is paired to.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Support;

namespace AlviVel.Mobile.Monitor.Communication
{
    internal abstract class PairCommunicationError
    {
        protected PairCommunicationError() { }

        public class Cancelled : PairCommunicationError
        {
            private Cancelled() { }
            public static Cancelled Instance = new Cancelled();
        }

        public class Timeout : PairCommunicationError
        {
            private Timeout() { }
            public static Timeout Instance = new Timeout();
        }

        public class AlreadyPairedOtherDog : PairCommunicationError
        {
            public AlreadyPairedOtherDog(IeeeAddress ieeeAddress) => IeeeAddress = ieeeAddress;
            public IeeeAddress IeeeAddress { get; }
        }

        public class AlreadyPairedMyDog : PairCommunicationError
        {
            public AlreadyPairedMyDog(Dog dog, IeeeAddress ieeeAddress)
            {
                Dog = dog;
                IeeeAddress = ieeeAddress;
            }

            public Dog Dog { get; }
            public IeeeAddress IeeeAddress { get; }
        }

        public class ForcePairDifferentMonitor : PairCommunicationError
        {
            private ForcePairDifferentMonitor() { }
            /// <summary>
            /// As with Cancelled and Timeout, the private constructor means callers use Instance
            /// rather than creating new values.
            /// </summary>
            public static ForcePairDifferentMonitor Instance = new ForcePairDifferentMonitor();
        }
    }
}
