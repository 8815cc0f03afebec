/*
 * Adds retrying to RestSharpHttpClient: each Execute call runs through a Polly policy that repeats
 * the base call while its result reports Failed. ResiliencySettings carries the retry count. The
 * two constructors differ only in whether HttpClientSettings are passed on to the base client.
 */
using System;
using System.Threading.Tasks;
using JetBrains.Annotations;
using AlviVel.Common.Client.Rest.Content;
using AlviVel.Common.Logging;
using Polly;
using RestSharp;

namespace AlviVel.Common.Client.Rest
{
    /// <summary>
    /// Retries is the number of extra attempts after the first one; a value of 0 gives a single
    /// attempt.
    /// </summary>
    public class ResiliencySettings
    {
        public ResiliencySettings(int retries)
        {
            Retries = retries;
        }

        public int Retries { get; }
    }

    public class ResilientRestSharpHttpClient : RestSharpHttpClient
    {
        /// <summary>
        /// Read on each Execute, so one client uses the same retry count for every request.
        /// </summary>
        private readonly ResiliencySettings _settings;

        /// <summary>
        /// These arguments are checked only after the base constructor has already received them.
        /// </summary>
        public ResilientRestSharpHttpClient([NotNull] Uri baseUrl, [NotNull] ILogger logger,
            [NotNull] IResponseHandler<IRestResponse> responseHandler, [NotNull] ResiliencySettings settings,
            [NotNull] HttpClientSettings httpSettings) : base(baseUrl, logger, responseHandler, httpSettings)
        {
            if (baseUrl == null)
                throw new ArgumentNullException(nameof(baseUrl),
                                                "[NullGuard] baseUrl is null.");

            if (logger == null)
                throw new ArgumentNullException(nameof(logger),
                                                "[NullGuard] logger is null.");

            if (responseHandler == null)
                throw new ArgumentNullException(nameof(responseHandler),
                                                "[NullGuard] responseHandler is null.");

            if (settings == null)
                throw new ArgumentNullException(nameof(settings),
                                                "[NullGuard] settings is null.");

            if (httpSettings == null)
                throw new ArgumentNullException(nameof(httpSettings),
                                                "[NullGuard] httpSettings is null.");

            _settings = settings;
        }

        /// <summary>
        /// Same checks as above, but no HttpClientSettings are passed to the base client.
        /// </summary>
        public ResilientRestSharpHttpClient([NotNull] Uri baseUrl, [NotNull] ILogger logger,
            [NotNull] IResponseHandler<IRestResponse> responseHandler, [NotNull] ResiliencySettings settings) : base(
            baseUrl, logger, responseHandler)
        {
            if (baseUrl == null)
                throw new ArgumentNullException(nameof(baseUrl),
                                                "[NullGuard] baseUrl is null.");

            if (logger == null)
                throw new ArgumentNullException(nameof(logger),
                                                "[NullGuard] logger is null.");

            if (responseHandler == null)
                throw new ArgumentNullException(nameof(responseHandler),
                                                "[NullGuard] responseHandler is null.");

            if (settings == null)
                throw new ArgumentNullException(nameof(settings),
                                                "[NullGuard] settings is null.");

            _settings = settings;
        }

        protected override async Task<T> Execute<T>([NotNull] Resource resource, RestSharp.Method method,
            [CanBeNull] IBody body)

        {
            // Only results drive retries: a result with Failed set triggers another base.Execute,
            // up to Retries more times. For example, Retries 2 gives at most 3 calls, and if all
            // of them fail the last failed result is returned. Exceptions thrown by the base call
            // are not handled by this policy and propagate at once, and there is no delay between
            // attempts.
            return await Policy
                   .HandleResult<T>(hr => hr.Failed)
                   .RetryAsync(_settings.Retries)
                   .ExecuteAsync(async () => await base.Execute<T>(resource, method, body));
        }
    }
}
