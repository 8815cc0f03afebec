/*
 * Defines a closed, enum-like set of affiliate kinds, each flagged as exclusive or not, and
 * serialised through EnumLikeJsonConverter.
 */
using Newtonsoft.Json;
using AlviVel.Common.Enums;

namespace AlviVel.Common.Domain.Life 
{
    [JsonConverter(typeof(EnumLikeJsonConverter<AffiliateKind>))]
    public sealed class AffiliateKind : EnumLike<AffiliateKind>
    {
        /// <summary>
        /// The constructor is private, so the static fields below are the only kinds that can
        /// exist.
        /// </summary>
        private AffiliateKind(bool isExclusive)
        {
            IsExclusive = isExclusive;
        }
        
        public bool IsExclusive { get; }
        
        /// <summary>
        /// Insurer is the only kind here marked exclusive.
        /// </summary>
        public static readonly AffiliateKind Insurer = new AffiliateKind(isExclusive: true);

        public static readonly AffiliateKind Vet = new AffiliateKind(isExclusive: false);

        public static readonly AffiliateKind MicrochipRegistrar = new AffiliateKind(isExclusive: false);

        public static readonly AffiliateKind FoodSupplier = new AffiliateKind(isExclusive: false);

        public static readonly AffiliateKind DaycareProvider = new AffiliateKind(isExclusive: false);
    }
}
