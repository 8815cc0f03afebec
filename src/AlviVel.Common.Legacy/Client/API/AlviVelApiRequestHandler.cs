/*
 * Wraps outgoing API calls so that failures come back as result objects rather than exceptions.
 * CallHeadBaseApi runs a call, then reports the Last-Modified header and whether the server
 * answered Not Modified. A missing header or any exception yields IsModified true with an
 * undefined time, so the caller treats the data as changed. CallBaseApi maps Refit ApiException
 * status codes and transport exceptions to ApiCode values, logging each at a level suited to its
 * severity.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using AlviVel.Common.Legacy.Client.Auth;
using AlviVel.Common.Legacy.Logging;
using AlviVel.Common.Time;
using Refit;

namespace AlviVel.Common.Legacy.Client.API
{
    public class AlviVelApiRequestHandler
    {

        private readonly ILogger _logger;

        public AlviVelApiRequestHandler(ILogger logger)
        {
            _logger = logger;
        }


        public async Task<HeadResponse> CallHeadBaseApi(Func<Task<HttpResponseMessage>> baseApiCall)
        {
            try
            {
                var content = await baseApiCall.Invoke();

                var hasLastModified = content.Content.Headers.TryGetValues("Last-Modified", out var lastModValues);

                if (hasLastModified)
                {
                    // Only the first header value is parsed; if parsing throws, the catch below
                    // reports the resource as modified.
                    var parsedUtcTime = UtcTime.Parse(System.Linq.Enumerable.First(lastModValues));

                    // IsModified is false only for a 304 response.
                    return new HeadResponse { IsModified = content.StatusCode != HttpStatusCode.NotModified, LastModified = parsedUtcTime };
                }

                _logger.Log(LogEntry.Warn(this, LogData.Create("Last modified not in headers: ", content)));
                return new HeadResponse { IsModified = true, ErrorMessage = "Last modified not in headers", LastModified = UtcTime.Undefined };
            }
            catch (Exception e)
            {
                // Cancellations are not logged, network failures are logged at debug level, and
                // anything else at warn level.
                if (!(e is TaskCanceledException))
                {
                    _logger.Log(e is WebException || e is HttpRequestException
                        ? LogEntry.Debug(this, LogData.Create(e))
                        : LogEntry.Warn(this, LogData.Create(e)));
                }

                return new HeadResponse { IsModified = true, ErrorMessage = e.Message, LastModified = UtcTime.Undefined };
            }
        }


        /// <summary>
        /// Every outcome becomes a AlviVelApiResponse; only the catch order decides which code is
        /// returned.
        /// </summary>
        public async Task<AlviVelApiResponse<T>> CallBaseApi<T>(Func<Task<T>> baseApiCall)
        {
            try
            {
                var content = await baseApiCall.Invoke();
                return AlviVelApiResponse<T>.Ok(content ?? default(T));
            }
            catch (ApiException apiEx)
            {
                ApiCode code;
                switch (apiEx.StatusCode)
                {
                    case HttpStatusCode.NotModified:
                        {
                            // A 304 counts as success but carries no content, so the caller
                            // receives default(T).
                            return AlviVelApiResponse<T>.Ok(default(T));
                        }
                    case HttpStatusCode.Unauthorized:
                        {
                            code = ApiCode.Unauthorised;
                            break;
                        }
                    case HttpStatusCode.NotFound:
                        {
                            code = ApiCode.NotFound;
                            break;
                        }
                    case HttpStatusCode.Conflict:
                        {
                            code = ApiCode.AlreadyExists;
                            break;
                        }
                    case HttpStatusCode.NoContent:
                        {
                            code = ApiCode.NoContent;
                            break;
                        }
                    case HttpStatusCode.BadRequest:
                        {
                            // "Unknown" is kept if the body is not JSON or cannot be read, because
                            // parse errors are swallowed here.
                            var msg = "Unknown";
                            try
                            {
                                var json = JObject.Parse(apiEx.Content);
                                msg = json.Value<string>("Message");
                            }
                            catch (Exception)
                            {
                            }
                            _logger.Log(LogEntry.Error(this, LogData.Create(apiEx)));
                            // Bad requests return early with their own response kind and are
                            // logged at error level instead of warn.
                            return AlviVelApiResponse<T>.InvalidRequest(msg, apiEx);
                        }
                    default:
                        {
                            code = ApiCode.Unknown;
                            break;
                        }
                }

                // Reached for 401, 404, 409, 204 and any unlisted status code.
                _logger.Log(LogEntry.Warn(this, LogData.Create(apiEx)));
                return AlviVelApiResponse<T>.Error(code, apiEx);
            }
            catch (AuthExpiredException ex)
            {
                _logger.Log(LogEntry.Warn(this, LogData.Create(ex)));
                return AlviVelApiResponse<T>.Error(ApiCode.AccessTokenExpired, ex);
            }
            catch (TaskCanceledException e)
            {
                return AlviVelApiResponse<T>.Error(ApiCode.TaskCancelled, e);
            }
            catch (HttpRequestException ex)
            {
                _logger.Log(LogEntry.Debug(this, LogData.Create(ex)));
                return AlviVelApiResponse<T>.Error(ApiCode.TransientHttpException, ex);
            }
            catch (WebException ex)
            {
                _logger.Log(LogEntry.Debug(this, LogData.Create(ex)));
                return AlviVelApiResponse<T>.Error(ApiCode.TransientHttpException, ex);
            }
            catch (Exception ex)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(ex)));
                return AlviVelApiResponse<T>.Error(ApiCode.Unknown, ex);
            }
        }

    }
}
