/*
 * Checks whether an identifier that includes its checksum is valid.
 */
namespace AlviVel.Common.Location.Utilities
{
    public interface IChecksumValidator
    {
        bool IsValid(string identifierWithChecksum);
    }
}
