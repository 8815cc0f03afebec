/*
 * Computes the checksum character for an identifier that lacks its checksum.
 */
namespace AlviVel.Common.Location.Utilities
{
    public interface IChecksumCalculator
    {
        char CalculateChecksumCharacter(string identifierWithoutChecksum);
    }
}
