/*
 * Sends client-to-service messages and app details to REST endpoints through an injected HTTP
 * client, and turns the replies into results. DataPush and DataPull both go through the private
 * Post helper. Post serialises the message to a JSON body and sends it to the data-transfer
 * wrapper endpoint with the caller's credentials. The reply text is then deserialised as a
 * BaseMessage, and its first data package is unpacked with the shared type converter and
 * serialiser. CheckAppUpgrade posts app information with a secret-token header and reads back a
 * force-upgrade flag. The four dependencies are set once in the constructor and never reassigned.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using AlviVel.Common.Client.Auth;
using AlviVel.Common.Client.Results;
using AlviVel.Common.Client.Rest;
using AlviVel.Common.Client.Rest.Content;
using AlviVel.Common.DataSync;
using AlviVel.Common.DataSync.Responses;
using AlviVel.Common.DataTransfer;
using AlviVel.Common.Error;
using AlviVel.Common.Logging;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Support.AppVersioning;
using AlviVel.Common.Support.Naming;
using Result = AlviVel.Common.Shared.Monad.Result;

namespace AlviVel.Common.Client.Service
{
    public class DataApi : IDataApi
    {
        private readonly IAlviVelHttpClient _httpClient;
        private readonly ILogger _logger;
        private readonly ISerialisation _serialiser;
        /// <summary>
        /// Passed to every Unpack call together with the serialiser, so data packages can be turned
        /// back into typed objects.
        /// </summary>
        private readonly IConvert<TypeQualifier, Type> _typeConverter;

        public DataApi([NotNull] IAlviVelHttpClient httpClient, [NotNull] IConvert<TypeQualifier, Type> typeConverter,
            [NotNull] ISerialisation serialiser, [NotNull] ILogger logger)
        {
            _httpClient = httpClient ?? throw new ArgumentNullException(nameof(httpClient));
            _typeConverter = typeConverter ?? throw new ArgumentNullException(nameof(typeConverter));
            _serialiser = serialiser ?? throw new ArgumentNullException(nameof(serialiser));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <summary>
        /// A failed HTTP call comes back as a failed Result carrying the transport error. After
        /// that no further checks turn into a failed Result; for example, First throws
        /// InvalidOperationException if the reply holds no packages.
        /// </summary>
        public async Task<Result<ResponseContent>> DataPush(
            [NotNull] ClientToServiceMessage data, [NotNull] IHttpAuthCredentials credentials)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            _logger.Log(LogEntry.Debug(this, LogData.Create("Pushing Data", data)));

            var response = await Post(data, credentials);
            if (response.Failed) return Result<ResponseContent>.Failure(response.Error.Value);
            var xml = response.ContentAsString();
            var message = _serialiser.Deserialise<BaseMessage>(xml);
            var dataPackage = message.DataPackages.First();
            // Only an AcknowledgeResponse carries content back. Any other unpacked object still
            // counts as success, with ResponseContent.Empty as the content.
            return dataPackage.Unpack(_typeConverter, _serialiser) is AcknowledgeResponse acknowledge
                ? Result<ResponseContent>.Success(acknowledge.Content)
                : Result<ResponseContent>.Success(ResponseContent.Empty);
        }

        /// <summary>
        /// Unlike DataPush, an exception while deserialising the reply becomes a failed Result with
        /// the exception message. An empty package list, or an unpacked object that is not an
        /// IResponse&lt;T&gt;, is logged and thrown as InvalidOperationException.
        /// </summary>
        public async Task<Result<IResponse<T>>> DataPull<T>(
            [NotNull] ClientToServiceMessage message, [NotNull] IHttpAuthCredentials credentials)
        {
            if (message == null) throw new ArgumentNullException(nameof(message));
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            _logger.Log(LogEntry.Debug(this, LogData.Create("Pulling Data", message)));

            var response = await Post(message, credentials);
            if (response.Failed) return Result<IResponse<T>>.Failure(response.Error.Value);
            var content = response.ContentAsString();
            BaseMessage baseMessage;
            try
            {
                baseMessage = _serialiser.Deserialise<BaseMessage>(content);
            }
            catch (Exception e)
            {
                return Result<IResponse<T>>.Failure(E.Define("Failed to deserialise response message", e.Message));
            }

            // Materialised once so that Any, Count and First below all read the same list without
            // enumerating the packages again.
            var input = baseMessage.DataPackages.ToList();
            if (!input.Any())
                throw Log.ReturnException<InvalidOperationException>(
                    this, _logger, new InvalidOperationException("Received no data packages"));

            // Extra packages are not treated as a failure. With three packages, for example, one
            // error entry is logged, the first package is unpacked and the other two are ignored.
            if (input.Count() > 1)
                _logger.Log(LogEntry.Error(this,
                    LogData.Create("Received more than one data package, selecting first")));

            var unpacked = input.First().Unpack(_typeConverter, _serialiser);
            if (unpacked is IResponse<T> typedResponse) return Result<IResponse<T>>.Success(typedResponse);
            // Reached when the unpacked object is null or of another type, since the is pattern is
            // false in both cases. The object itself is handed to the logging call along with the
            // exception.
            throw Log.ReturnException<InvalidOperationException>(
                this, _logger, new InvalidOperationException("Could not unpack response (expected OccurrenceResponse<Weight>)"),
                unpacked);
        }

        /// <summary>
        /// Shared by DataPush and DataPull, so both kinds of message go to the same relative
        /// endpoint. The credentials are attached through Resource.ForHttpAuthCredentials.
        /// </summary>
        private async Task<HttpResult> Post(
            ClientToServiceMessage package, IHttpAuthCredentials credentials)
        {
            var body = JsonBody.From(package, _serialiser);
            var resource = Resource.ForHttpAuthCredentials(
                new Uri(RestHandlerEndpoints.PostDataTransferWrapper, UriKind.Relative), credentials);
            return await _httpClient.Post(resource, body);
        }

        /// <summary>
        /// Authenticates with a ClientSecretToken header rather than IHttpAuthCredentials. A failed
        /// request returns false, so the caller sees no forced upgrade instead of an error.
        /// </summary>
        public async Task<bool> CheckAppUpgrade(AppInformation appInformation, NonEmptyString clientSecretToken)
        {
            if (appInformation == null) throw new ArgumentNullException(nameof(appInformation));
            if (clientSecretToken == null) throw new ArgumentNullException(nameof(clientSecretToken));

            var body = JsonBody.From(appInformation, _serialiser);
            var resource = new Resource(new Uri(RestHandlerEndpoints.AppUpgradeCheck, UriKind.Relative))
                .WithHeader("ClientSecretToken", clientSecretToken);
            var response = await _httpClient.Post(resource, body);

            if (response.Succeeded)
            {
                var content = response.ContentAsString();
                var appUpgradeCheckResult = _serialiser.Deserialise<AppUpgradeCheckResult>(content);
                return appUpgradeCheckResult.ForceUpgradeRequired;
            }

            return false;
        }
    }
}
