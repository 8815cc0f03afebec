/*
 * Mutable settings for the REST client: identity and API server base URLs, a nullable client id,
 * scope, header values, and a timeout in milliseconds.
 */
namespace AlviVel.Common.Client.Interfaces
{
    public interface IRestClientSettings
    {
        string IdentityServerBaseUrl { get; set; }
        string ApiServerBaseUrl { get; set; }
        string? ClientId { get; set; }
        string Scope { get; set; }
        string UserAgent { get; set; }
        string AcceptLanguage { get; set; }
        int TimeoutMilliseconds { get; set; }
    }
}
