/*
 * Contract for credentials that supply an Authorization header; HTTPS is optional by default.
 */
using AlviVel.Common.Support.Naming;

namespace AlviVel.Common.Client.Auth
{
    public interface IHttpAuthCredentials
    {
        NonEmptyString AuthorizationHeaderValue { get; }

        bool RequiresHttps => false;
    }
}
