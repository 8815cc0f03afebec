/*
 * Pairs a dog's id with a quote outcome; both IQuoteRequestService methods return it.
 */
using System;
using Newtonsoft.Json;

namespace AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse
{
    public class DogQuoteResponse
    {
        public DogQuoteResponse(Guid dogId, QuoteResponse quoteResponse)
        {
            DogId = dogId;
            QuoteResponse = quoteResponse;
        }

        public Guid DogId { get; }
        
        /// <summary>
        /// Needed because QuoteResponse is abstract.
        /// </summary>
        [JsonConverter(typeof(QuoteResponseJsonConverter))]
        public QuoteResponse QuoteResponse { get; }
    }
}
