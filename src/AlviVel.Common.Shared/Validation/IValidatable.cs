using Newtonsoft.Json;

namespace AlviVel.Common.Shared.Validation
{
    /// <summary>
    /// Objects that can report whether their own data is valid. IsValid is left out of JSON output.
    /// </summary>
    public interface IValidatable
    {
        /// <summary>
        ///     Determines if the instance is valid
        /// </summary>
        [JsonIgnore]
        bool IsValid { get; }
    }
}
