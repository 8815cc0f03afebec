/*
 * Declares a REST client contract for signing in and out, raising an event with updated
 * credentials, and exposing API and auth members, plus settings for server base addresses, client
 * id, scope, user agent, accept-language and a millisecond timeout.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Legacy.Client.API;
using AlviVel.Common.Legacy.Client.Auth;

namespace AlviVel.Common.Legacy.Client
{
    public interface IAlviVelRestClient
    {
        event EventHandler<IAuthCredentials> AuthCredentialsUpdated;

        Task<AuthResponse> SignIn(string username, string password);
        void SignOut();

        IAlviVelApi API { get; }
        IAlviVelAuth Auth { get; }
    }

    public interface IRestClientSettings
    {
        string IdentityServerBaseUrl { get; set; }
        string ApiServerBaseUrl { get; set; }
        string ClientId { get; set; }
        string Scope { get; set; }
        string UserAgent { get; set; }
        string AcceptLanguage { get; set; }

        int TimeoutMilliseconds { get; set; }
    }
}
