/*
 * Defines the product types as a closed set, each carrying a string value. The private constructor
 * means Premium and Standard are the only instances.
 */
using Newtonsoft.Json;
using AlviVel.Common.Enums;

namespace AlviVel.InsuranceService.DataTransfer.Dtos.Enums
{
    [JsonConverter(typeof(EnumLikeJsonConverter<ProductType>))]
    public sealed class ProductType : EnumLike<ProductType>
    {
        private ProductType(string value)
        {
            Value = value;
        }

        public string Value { get; set; }
        /// <summary>
        /// Premium carries "CARE" and Standard carries "SHARE", so compare against Value, not the
        /// field name.
        /// </summary>
        public static readonly ProductType Premium = new ProductType("CARE");
        public static readonly ProductType Standard = new ProductType("SHARE");
    }
}
