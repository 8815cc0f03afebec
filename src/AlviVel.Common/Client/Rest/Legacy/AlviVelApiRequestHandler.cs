/*
 * Wraps calls to the legacy Refit API so that failures come back as AlviVelApiResponse values
 * rather than exceptions, and HEAD calls come back as HeadResponse values. CallBaseApi awaits the
 * delegate, maps the HTTP status carried by an ApiException to an ApiCode, and sorts the remaining
 * exceptions into expired credentials, timeout, network or unknown errors. CallHeadBaseApi reads
 * the Last-Modified header to tell whether a resource changed, and reports any failure there as
 * modified. Both methods log through the shared logger and keep no other state between calls.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using AlviVel.Common.Legacy.Client.API;
using AlviVel.Common.Legacy.Client.Auth;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using Refit;

namespace AlviVel.Common.Client.Rest.Legacy
{
    public class AlviVelApiRequestHandler
    {
        private readonly ILogger _logger;

        public AlviVelApiRequestHandler(ILogger logger)
        {
            if (logger == null) throw new ArgumentNullException(nameof(logger));

            _logger = logger;
        }

        /// <summary>
        /// Runs a Refit call and converts every exception into a AlviVelApiResponse, so callers
        /// never see a throw except for a null delegate.
        /// </summary>
        public async Task<AlviVelApiResponse<T>> CallBaseApi<T>(Func<Task<T>> baseApiCall)
        {
            if (baseApiCall == null) throw new ArgumentNullException(nameof(baseApiCall));
            
            try
            {
                var result = await baseApiCall();
                return AlviVelApiResponse<T>.Ok(result);
            }
            catch (ApiException e)
            {
                ApiCode code;
                switch (e.StatusCode)
                {
                    // A 304 counts as success with no body, so T's default value (null for
                    // reference types) is returned instead of an error.
                    case HttpStatusCode.NotModified: return AlviVelApiResponse<T>.Ok(default);
                    case HttpStatusCode.Unauthorized:
                        code = ApiCode.Unauthorised;
                        break;
                    case HttpStatusCode.Forbidden:
                        code = ApiCode.Forbidden;
                        break;
                    case HttpStatusCode.NotFound:
                        code = ApiCode.NotFound;
                        break;
                    case HttpStatusCode.Conflict:
                        code = ApiCode.Conflict;
                        break;
                    case HttpStatusCode.NoContent:
                        code = ApiCode.EmptyResponse;
                        break;
                    case HttpStatusCode.BadRequest:
                        // Stays "Unknown" when the error body is not JSON; otherwise it is
                        // replaced by the body's Message property.
                        var message = "Unknown";
                        try
                        {
                            var contentAsJObject = JObject.Parse(e.Content);
                            message = contentAsJObject.Value<string>("Message");
                        }
                        catch (Exception)
                        {
                            // ignored
                        }
                        // Bad requests are logged at Error level and return early with the
                        // server's message, while the other mapped codes fall through to the Debug
                        // log below.
                        _logger.Log(LogEntry.Error(this, LogData.Create(e, message)));
                        return AlviVelApiResponse<T>.InvalidRequest(message, e);
                    default:
                        code = ApiCode.UnknownError;
                        break;
                }
                _logger.Log(LogEntry.Debug(this, LogData.Create(e)));
                return AlviVelApiResponse<T>.Error(code, e);
            }
            // Refit hands on an exception of the HttpClient handler (the bearer handler's refused refresh) wrapped in ApiRequestException.
            catch (Exception expiredException) when (expiredException is AuthExpiredException || expiredException.InnerException is AuthExpiredException)
            {
                // This clause comes before the network-error clauses, so an HttpRequestException
                // whose inner exception is AuthExpiredException is reported as expired
                // credentials, not as a network error.
                _logger.Log(LogEntry.Debug(this, LogData.Create(expiredException)));
                return AlviVelApiResponse<T>.Error(ApiCode.ExpiredAuthCredentials, expiredException);
            }
            catch (TaskCanceledException e)
            {
                // Timeouts surface as TaskCanceledException and are returned without logging.
                return AlviVelApiResponse<T>.Error(ApiCode.RequestTimeout, e);
            }
            catch (HttpRequestException httpRequestException)
            {
                _logger.Log(LogEntry.Debug(this, LogData.Create(httpRequestException)));
                return AlviVelApiResponse<T>.Error(ApiCode.NetworkError, httpRequestException);
            }
            catch (WebException webException)
            {
                _logger.Log(LogEntry.Debug(this, LogData.Create(webException)));
                return AlviVelApiResponse<T>.Error(ApiCode.NetworkError, webException);
            }
            catch (Exception e)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(e)));
                return AlviVelApiResponse<T>.Error(ApiCode.UnknownError, e);
            }
        }

        public async Task<HeadResponse> CallHeadBaseApi(Func<Task<HttpResponseMessage>> baseApiCall)
        {
            if (baseApiCall == null) throw new ArgumentNullException(nameof(baseApiCall));
            
            try
            {
                var result = await baseApiCall();
                // IsModified is false only when the header exists and the status is 304; for
                // example, a 200 with Last-Modified gives IsModified true with that time.
                if (result.Content.Headers.TryGetValues("Last-Modified", out var valuesEnum))
                {
                    // Only the first header value is parsed; if parsing throws, the catch below
                    // reports the resource as modified, with the exception's message.
                    var lastModified = UtcTime.Parse(valuesEnum.First());
                    return new HeadResponse { IsModified = result.StatusCode != HttpStatusCode.NotModified, LastModified = lastModified };
                }
                
                _logger.Log(LogEntry.Debug(this, LogData.Create("Last modified not in headers: ", result)));
                return new HeadResponse { IsModified = true, ErrorMessage = "Last modified not in headers", LastModified = UtcTime.Undefined };
            }
            catch (Exception e)
            {
                // Cancellations are not logged, network failures are logged at Debug level and
                // anything else at Warn, but all of them produce the same modified result with an
                // undefined time.
                if (!(e is TaskCanceledException))
                {
                    if (e is WebException || e is HttpRequestException)
                    {
                        _logger.Log(LogEntry.Debug(this, LogData.Create(e)));
                    }
                    else
                    {
                        _logger.Log(LogEntry.Warn(this, LogData.Create(e)));
                    }
                }
                return new HeadResponse { IsModified = true, ErrorMessage = e.Message, LastModified = UtcTime.Undefined };
            }
        }
    }
}
