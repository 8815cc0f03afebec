/*
 * Defines the insurance partner names as a closed set. The constructor is private, so PetProtect
 * is the only instance this code creates. EnumLikeJsonConverter handles its JSON.
 */
using Newtonsoft.Json;
using AlviVel.Common.Enums;

namespace AlviVel.InsuranceService.DataTransfer.Dtos.Enums
{
    [JsonConverter(typeof(EnumLikeJsonConverter<InsurancePartnerName>))]
    public sealed class InsurancePartnerName : EnumLike<InsurancePartnerName>
    {
        private InsurancePartnerName(string value)
        {
            Value = value;
        }

        public string Value { get; set; }
        /// <summary>
        /// The Value text here is the same as the field name.
        /// </summary>
        public static readonly InsurancePartnerName PetProtect = new InsurancePartnerName("PetProtect");
    }
}
