using AlviVel.Common.Location.Utilities;

namespace AlviVel.Mobile.UI.PageModels.Monitor.Pair.Location
{
    /// <summary>
    /// A tracker serial number is ten characters, the last being a check letter over the others.
    /// Surrounding white space is ignored.
    /// </summary>
    public class ValvoLioerialNumberChecksumValidator : IValvoLioerialNumberChecksumValidator
    {
        private const int SerialNumberLength = 10;

        private readonly IChecksumValidator _checksumValidator;

        public ValvoLioerialNumberChecksumValidator(IChecksumValidator checksumValidator)
        {
            _checksumValidator = checksumValidator;
        }

        public bool IsValid(string serialNumber)
        {
            var trimmed = serialNumber?.Trim();

            return !string.IsNullOrEmpty(trimmed)
                   && trimmed.Length == SerialNumberLength
                   && _checksumValidator.IsValid(trimmed);
        }
    }
}
