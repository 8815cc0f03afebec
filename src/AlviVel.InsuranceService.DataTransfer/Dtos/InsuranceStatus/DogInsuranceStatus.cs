/*
 * Pairs a dog's id with its insurance status.
 */
using System;
using Newtonsoft.Json;

namespace AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus
{
    public class DogInsuranceStatus
    {
        public DogInsuranceStatus(Guid dogId, InsuranceStatus insuranceStatus)
        {
            DogId = dogId;
            InsuranceStatus = insuranceStatus;
        }

        public Guid DogId { get; }

        /// <summary>
        /// InsuranceStatus is abstract, and Newtonsoft.Json cannot create an abstract type by
        /// default, so this attribute routes the property through InsuranceStatusJsonConverter.
        /// </summary>
        [JsonConverter(typeof(InsuranceStatusJsonConverter))]
        public InsuranceStatus InsuranceStatus { get; }
    }
}
