/*
 * Supplies the message string for a hash request.
 */
namespace AlviVel.Common.Cryptography.HashRequest
{
    public interface IHashRequest
    {
        string GetMessage();
    }
}
