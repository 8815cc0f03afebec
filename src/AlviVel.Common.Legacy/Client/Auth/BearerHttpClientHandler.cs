using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Common.Legacy.Logging;

namespace AlviVel.Common.Legacy.Client.Auth
{
    /// <summary>
    /// Fills in the token of every request that carries a bare "Authorization: Bearer" header.
    /// </summary>
    public class BearerHttpClientHandler : HttpClientHandler
    {
        private readonly Func<Task<string>> _getToken;
        private readonly ILogger _logger;

        public BearerHttpClientHandler(Func<Task<string>> getToken, ILogger logger)
        {
            _getToken = getToken ?? throw new ArgumentNullException(nameof(getToken));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <summary>
        /// An AuthExpiredException from the token source is logged and passed on to the caller.
        /// </summary>
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var authorization = request.Headers.Authorization;
            if (authorization != null && string.Equals(authorization.Scheme, "Bearer", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    request.Headers.Authorization = new AuthenticationHeaderValue(authorization.Scheme, await _getToken());
                }
                catch (AuthExpiredException e)
                {
                    _logger.Log(LogEntry.Warn(this, LogData.Create(e)));
                    throw;
                }
            }

            return await base.SendAsync(request, cancellationToken);
        }
    }
}
