/*
 * Defines the closed set of failure results a fetch can report, which callers tell apart by their
 * runtime type. The abstract base has a protected constructor, so it cannot be created directly,
 * and each nested class is one case. Cases with no data (Cancelled, Timeout, PreLoad, Upload,
 * Fatal) have private constructors and one shared Instance each. Cases that concern a specific
 * monitor carry its IeeeAddress.
 */
using AlviVel.Common.Identification;
using AlviVel.Common.Support;

namespace AlviVel.Mobile.Monitor.Fetching
{
    public abstract class FetchError
    {
        protected FetchError() { }

        public class Cancelled : FetchError
        {
            private Cancelled() { }
            /// <summary>
            /// The private constructor makes this field the only Cancelled value, so a reference
            /// comparison against Instance identifies the case.
            /// </summary>
            public static readonly Cancelled Instance = new Cancelled();
        }

        public class Timeout : FetchError
        {
            private Timeout() { }
            public static readonly Timeout Instance = new Timeout();
        }

        public class PreLoad : FetchError
        {
            private PreLoad() { }
            public static readonly PreLoad Instance = new PreLoad();
        }

        public class WrongDog : FetchError
        {
            /// <summary>
            /// The only case carrying two values: a dog id and a monitor address.
            /// </summary>
            public WrongDog(Id<Common.Domain.Dog> dogId, IeeeAddress ieeeAddress)
            {
                DogId = dogId;
                IeeeAddress = ieeeAddress;
            }

            public Id<Common.Domain.Dog> DogId { get; }
            public IeeeAddress IeeeAddress { get; }
        }

        public class RequiresRePair : FetchError
        {
            public RequiresRePair(IeeeAddress ieeeAddress)
            {
                IeeeAddress = ieeeAddress;
            }

            public IeeeAddress IeeeAddress { get; }
        }

        public class UnrecognisedMonitor : FetchError
        {
            public UnrecognisedMonitor(IeeeAddress ieeeAddress)
            {
                IeeeAddress = ieeeAddress;
            }

            public IeeeAddress IeeeAddress { get; }
        }

        public class Unpaired : FetchError
        {
            public Unpaired(IeeeAddress ieeeAddress)
            {
                IeeeAddress = ieeeAddress;
            }

            public IeeeAddress IeeeAddress { get; }
        }

        public class AlreadyPairedOtherDog : FetchError
        {
            public AlreadyPairedOtherDog(IeeeAddress ieeeAddress)
            {
                IeeeAddress = ieeeAddress;
            }

            public IeeeAddress IeeeAddress { get; }
        }

        public class Upload : FetchError
        {
            private Upload() { }
            public static readonly Upload Instance = new Upload();
        }

        public class Fatal : FetchError
        {
            private Fatal() { }
            public static readonly Fatal Instance = new Fatal();
        }
    }
}
