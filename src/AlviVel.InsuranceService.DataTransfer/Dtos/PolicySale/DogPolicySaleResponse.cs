/*
 * Pairs a dog's id with the outcome of a policy purchase.
 */
using System;
using Newtonsoft.Json;

namespace AlviVel.InsuranceService.DataTransfer.Dtos.PolicySale
{
    public class DogPolicySaleResponse
    {
        public DogPolicySaleResponse(Guid dogId, PolicySaleResponse policySaleResponse)
        {
            DogId = dogId;
            PolicySaleResponse = policySaleResponse;
        }

        public Guid DogId { get; }
        
        /// <summary>
        /// PolicySaleResponse is abstract, so this attribute routes it through its own converter
        /// instead of the default handling.
        /// </summary>
        [JsonConverter(typeof(PolicySaleResponseJsonConverter))]
        public PolicySaleResponse PolicySaleResponse { get; }
    }
}
