/*
 * Plain settable options for the REST clients; both authenticators read ClientId and Scope from
 * here for every token request.
 */
namespace AlviVel.Common.Legacy.Client
{
    public class RestClientSettings : IRestClientSettings
    {
        public string IdentityServerBaseUrl { get; set; }

        public string ApiServerBaseUrl { get; set; }

        public string ClientId { get; set; }

        public string Scope { get; set; }

        public string UserAgent { get; set; }

        public string AcceptLanguage { get; set; }

        public int TimeoutMilliseconds { get; set; }
    }
}
