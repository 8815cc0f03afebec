/*
 * Carries the result of a pairing attempt: a possible dog monitor and a possible error, each
 * wrapped in Maybe. The constructor rejects null wrappers but does not require that exactly one of
 * them holds a value. PairResponseError serialises its PairError through PairErrorJsonConverter.
 */
using System;
using Newtonsoft.Json;
using AlviVel.Maybe;

namespace AlviVel.Common.Monitors.Pairing
{
    public class PairResponse
    {
        private readonly Maybe<DogMonitor> _maybeDogMonitor;
        private readonly Maybe<PairResponseError> _pairResponseError;

        public PairResponse(Maybe<DogMonitor> maybeDogMonitor, Maybe<PairResponseError> pairResponseError)
        {
            _maybeDogMonitor = maybeDogMonitor ?? throw new ArgumentNullException(nameof(maybeDogMonitor));
            _pairResponseError = pairResponseError ?? throw new ArgumentNullException(nameof(pairResponseError));
        }

        public Maybe<DogMonitor> MaybeDogMonitor => _maybeDogMonitor;

        public Maybe<PairResponseError> PairResponseError => _pairResponseError;
    }

    public class PairResponseError
    {
        private readonly PairError _error;
        /// <summary>
        /// The error must be non-null, so a present PairResponseError always holds some PairError,
        /// at worst Unrecognised.
        /// </summary>
        public PairResponseError(PairError error)
        {
            _error = error ?? throw new ArgumentNullException(nameof(error));
        }

        [JsonConverter(typeof(PairErrorJsonConverter))]
        public PairError Error => _error;
    }
}
