/*
 * Asynchronous identity operations (register, verify or reissue a code, check verification, reset
 * a password), each reporting through AuthResponse.
 */
using System.Threading.Tasks;

namespace AlviVel.Common.Legacy.Client.Auth
{
    public interface IAlviVelAuth {
        Task<AuthResponse> Register(string username, string password);
        Task<AuthResponse> Verify(System.Guid authId, string magicCode);
        Task<AuthResponse> ReissueCode(System.Guid authId);
        Task<AuthResponse> IsUserVerified(System.Guid authId);
        Task<AuthResponse> ResetPassword(string username);
    }
}
