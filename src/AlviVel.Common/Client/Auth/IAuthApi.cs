/*
 * Declares the authentication calls. Tokens come from an email and password or from client
 * credentials, and can be refreshed. Registration yields an auth id, which is then used for
 * verifying with a code, checking verification and reissuing the code.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Support;

namespace AlviVel.Common.Client.Auth
{
    public interface IAuthApi
    {
        Task<Result<ITokenAuthCredentials>> GetToken(Email email, string password);

        Task<Result<IClientCredentialsAuthCredentials>> GetTokenUsingClientCredentials();

        Task<Result<ITokenAuthCredentials>> RefreshToken(ITokenAuthCredentials tokenAuthCredentials);

        Task<Result<Guid>> Register(Email email, string password);

        /// <summary>
        /// Verify, ReissueCode and ResetPassword return a non-generic Result that carries no value.
        /// </summary>
        Task<Result> Verify(Guid authId, string magicCode);

        Task<Result<bool>> IsUserVerified(Guid authId);

        Task<Result> ReissueCode(Guid authId);

        Task<Result> ResetPassword(Email email);
    }
}
