using AlviVel.Common.Shared.DataTransfer;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Time;

namespace AlviVel.Mobile.Mapping
{
    /// <summary>
    /// Conversions the mapping profiles use to turn stored values into shared value types.
    /// </summary>
    internal static class MappingExtensions
    {
        /// <summary>
        /// Throws for a null or empty text, so a mapped name is never empty.
        /// </summary>
        public static NonEmptyString ToNonEmptyStringOrThrow(this string value) => new NonEmptyString(value);

        /// <summary>
        /// A guessed birth date keeps its date and is marked as guessed.
        /// </summary>
        public static DateOfBirth ToDateOfBirth(this Date birthDate, bool isGuessed) => new DateOfBirth(birthDate, isGuessed);

        /// <summary>
        /// Throws for a null or empty key, so a monitor is never mapped without one.
        /// </summary>
        public static ConnectionKey ToConnectionKeyOrThrow(this string connectionKey) => ConnectionKey.From(connectionKey);

        /// <summary>
        /// Throws for a null or malformed address, so a monitor is never mapped with a bad one.
        /// </summary>
        public static IeeeAddress ToIeeeAddressOrThrow(this string ieeeAddress) => new IeeeAddress(ieeeAddress);
    }
}
