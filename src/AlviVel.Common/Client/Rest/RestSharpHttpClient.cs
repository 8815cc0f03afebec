/*
 * Sends requests for Resource objects through a RestSharp client and turns the raw responses into
 * result objects through an injected response handler. Every verb goes through Execute. HEAD takes
 * ExecuteHead and the handler's HandleHead, and the other verbs take ExecuteInner and Handle. Both
 * paths build the request with CreateRequest, run the blocking RestSharp call on the thread pool
 * in HandleExecution, and fill in the response URI when RestSharp left it empty. Apart from the
 * injected objects, the only state is whether the base URL is HTTPS, which is fixed at
 * construction.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using AlviVel.Common.Client.Rest.Content;
using AlviVel.Common.Client.Results;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Serialisation;
using RestSharp;

namespace AlviVel.Common.Client.Rest
{
    public class RestSharpHttpClient : IAlviVelHttpClient
    {
        private readonly ILogger _logger;
        private readonly IResponseHandler<IRestResponse> _responseHandler;
        private readonly IRestClient _restClient;
        private readonly bool _isHttps;

        public RestSharpHttpClient(ILogger logger, IResponseHandler<IRestResponse> responseHandler, IRestClient client)
        {
            if (logger == null)
            {
                throw new ArgumentNullException(nameof(logger));
            }

            if (responseHandler == null)
            {
                throw new ArgumentNullException(nameof(responseHandler));
            }

            if (client == null)
            {
                throw new ArgumentNullException(nameof(client));
            }
            
            _logger = logger;
            _responseHandler = responseHandler;
            _restClient = client;
            // This is computed once from the base URL, and a relative base counts as not HTTPS.
            // CreateRequest checks it against each resource's RequiresHttps.
            _isHttps = _restClient.BaseUrl.IsAbsoluteUri && _restClient.BaseUrl.Scheme == "https";
        }

        public RestSharpHttpClient(Uri baseUrl, ILogger logger, IResponseHandler<IRestResponse> responseHandler)
            : this(logger, responseHandler, new RestClient(baseUrl ?? throw new ArgumentNullException(nameof(baseUrl))))
        {
        }

        public RestSharpHttpClient(Uri baseUrl, ILogger logger, IResponseHandler<IRestResponse> responseHandler, HttpClientSettings httpSettings)
            : this(logger, responseHandler, new RestClient(baseUrl ?? throw new ArgumentNullException(nameof(baseUrl)))
            {
                // The configured timeout becomes whole milliseconds for RestSharp. The cast drops
                // any fraction, so 2.5 ms becomes 2.
                Timeout = (int)Time.TimeConvert.ToTimespan((httpSettings ?? throw new ArgumentNullException(nameof(httpSettings))).Timeout).TotalMilliseconds
            })
        {
        }
        
        public async Task<HttpResult> Get(Resource resource)
        {
            if (resource == null)
            {
                throw new ArgumentNullException(nameof(resource));
            }
            
            // GET, HEAD and DELETE pass the empty JSON body, so every verb goes through the same
            // body-taking CreateRequest and gets a Content-Type header.
            return await Execute<HttpResult>(resource, Method.GET, JsonBody.Empty);
        }

        public async Task<HeadResult> Head(Resource resource)
        {
            if (resource == null)
            {
                throw new ArgumentNullException(nameof(resource));
            }
            
            return await Execute<HeadResult>(resource, Method.HEAD, JsonBody.Empty);
        }

        public async Task<HttpResult> Post(Resource resource, IBody body)
        {
            if (resource == null)
            {
                throw new ArgumentNullException(nameof(resource));
            }

            if (body == null)
            {
                throw new ArgumentNullException(nameof(body));
            }

            return await Execute<HttpResult>(resource, Method.POST, body);
        }

        public async Task<HttpResult> Put(Resource resource, IBody body)
        {
            if (resource == null)
            {
                throw new ArgumentNullException(nameof(resource));
            }

            if (body == null)
            {
                throw new ArgumentNullException(nameof(body));
            }
            
            return await Execute<HttpResult>(resource, Method.PUT, body);
        }

        public async Task<HttpResult> Delete(Resource resource)
        {
            if (resource == null)
            {
                throw new ArgumentNullException(nameof(resource));
            }
            
            return await Execute<HttpResult>(resource, Method.DELETE, JsonBody.Empty);
        }

        public IRestRequest CreateRequest(Resource resource, Method method, IBody body)
        {
            if (resource == null)
            {
                throw new ArgumentNullException(nameof(resource));
            }

            if (body == null)
            {
                throw new ArgumentNullException(nameof(body));
            }

            var request = CreateRequest(resource, method);
            // Content-Type is added from the body after the resource headers are copied.
            // Resource.WithHeader refuses that header, so the two cannot clash.
            request = request.AddHeader("Content-Type", body.ContentType);
            // RestSharp uses the name of a RequestBody parameter as that body's content type,
            // which is why the content type is passed as the name.
            request = request.AddParameter(body.ContentType, body.Content, ParameterType.RequestBody);
            if (body.MultiPartData)
            {
                request.AlwaysMultipartFormData = true;
            }
            
            return request;
        }

        public IRestRequest CreateRequest(Resource resource, Method method)
        {
            if (resource == null)
            {
                throw new ArgumentNullException(nameof(resource));
            }
            
            // A resource whose credentials may only travel over HTTPS is refused when the base URL
            // is not HTTPS. The check runs before any header is copied, so the credentials never
            // reach a request.
            if (_isHttps == false && resource.RequiresHttps)
            {
                throw new InvalidOperationException(
                    "Request was not created because both the uri scheme and authorization were insecure");
            }
            
            IRestRequest request = new RestRequest(resource.Uri, method);
            foreach (var header in resource.Headers)
            {
                request = request.AddHeader(header.Key, header.Value);
            }
            
            return request;
        }
        
        /// <summary>
        /// Dispatches on the verb. The result is cast with as, so asking for a T that the returned
        /// object is not yields null rather than an exception. Because the method is virtual, a
        /// subclass can override it to change how every verb is run.
        /// </summary>
        protected virtual async Task<T> Execute<T>(Resource resource, Method method, IBody body) where T : HttpResult
        {
            if (method == Method.HEAD)
            {
                return (object)await ExecuteHead(resource) as T;
            }

            return await ExecuteInner(resource, method, body) as T;
        }

        private async Task<HttpResult> ExecuteInner(Resource resource, Method method, IBody body)
        {
            var restRequest = CreateRequest(resource, method, body);

            // The response stream is copied straight into RawBytes through ReadAsBytes instead of
            // being left for RestSharp to read.
            restRequest.AdvancedResponseWriter = (input, responseHttp) => responseHttp.RawBytes = ReadAsBytes(input);

            var response = await HandleExecution(restRequest);

            // Resolves the relative resource against the base URL so the handler sees an absolute
            // URI. With a base ending in /api/, items/1 becomes /api/items/1 on the same host.
            // Without the trailing slash, the last base segment is replaced instead.
            if (response.ResponseUri == null)
            {
                response.ResponseUri = new Uri(_restClient.BaseUrl, resource.Uri);
            }

            return _responseHandler.Handle(response);
        }

        /// <summary>
        /// Copies the stream in 16 KiB chunks until Read returns 0. A WebException during reading
        /// is not rethrown; the UTF-8 bytes of its message become the body instead, so the handler
        /// still receives a response.
        /// </summary>
        private static byte[] ReadAsBytes(System.IO.Stream input)
        {
            byte[] byteBuffer = new byte[16384];
            using (var ms = new System.IO.MemoryStream())
            {
                try
                {
                    int bytesRead;
                    while ((bytesRead = input.Read(byteBuffer, 0, byteBuffer.Length)) > 0)
                    {
                        ms.Write(byteBuffer, 0, bytesRead);
                    }

                    return ms.ToArray();
                }
                catch (WebException e)
                {
                    return System.Text.Encoding.UTF8.GetBytes(e.Message);
                }
            }
        }

        private async Task<HeadResult> ExecuteHead(Resource resource)
        {
            var restRequest = CreateRequest(resource, Method.HEAD, JsonBody.Empty);
            // Unlike ExecuteInner, this path sets no response writer, so RestSharp reads the
            // response itself.
            restRequest.RequestFormat = DataFormat.Json;
            var response = await HandleExecution(restRequest);

            // As for the other verbs, the URI is filled in when RestSharp left it empty.
            if (response.ResponseUri == null)
            {
                response.ResponseUri = new Uri(_restClient.BaseUrl, resource.Uri);
            }

            return _responseHandler.HandleHead(response);
        }

        private async Task<IRestResponse> HandleExecution(IRestRequest request)
        {
            try
            {
                // RestSharp's Execute blocks, so it runs on a thread-pool thread while the caller
                // awaits it.
                return await Task.Run(() =>
                {
                    return _restClient.Execute(request);
                });
            }
            catch (WebException webException)
            {
                // A WebException escaping Execute is logged at debug level and turned into an
                // error response, so callers see ResponseStatus.Error instead of an exception. Its
                // ResponseUri is relative, built from the request path. ExecuteInner keeps that
                // URI because it only fills an empty one.
                _logger.Log(LogEntry.Debug(this, LogData.Create(webException)));
                return new RestResponse
                {
                    ErrorException = webException,
                    ErrorMessage = webException.Message,
                    ResponseStatus = ResponseStatus.Error,
                    ResponseUri = new Uri(request.Resource, UriKind.Relative)
                };
            }
        }

        public override string ToString()
        {
            return Stringify.Class(this);
        }
    }
}
