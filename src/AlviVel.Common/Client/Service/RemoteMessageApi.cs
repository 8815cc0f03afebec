/*
 * Fetches remote-message data for a user over HTTP. Each call builds a relative URI from
 * RestHandlerEndpoints, attaches the client secret token as a "ClientSecretToken" header and
 * issues a GET through the injected HTTP client. It then either deserialises the response body
 * with the injected serialiser or wraps the client's error in a failed Result. GetLast also treats
 * a 404 as an empty answer rather than a failure.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using AlviVel.Common.Client.RemoteMessaging;
using AlviVel.Common.Client.Rest;
using AlviVel.Common.RemoteMessaging;
using AlviVel.Common.Shared.Error;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Support.Naming;
using AlviVel.Maybe;
using Resource = AlviVel.Common.Client.Rest.Resource;

namespace AlviVel.Common.Client.Service
{
    public class RemoteMessageApi : IRemoteMessageApi
    {
        private readonly IAlviVelHttpClient _httpClient;
        private readonly ISerialisation _serialiser;
        private readonly AlviVel.Common.Logging.ILogger _logger;

        public RemoteMessageApi(IAlviVelHttpClient httpClient, ISerialisation serialiser, AlviVel.Common.Logging.ILogger logger)
        {
            _httpClient = httpClient;
            _serialiser = serialiser;
            _logger = logger;
        }

        public async Task<Result<List<RemoteMessageDto>>> GetChangesSince(Guid userId, Guid lastRemoteMessageId, NonEmptyString clientSecretToken)
        {
            // Guids are written in their default 36-character hyphenated form, giving a relative
            // path such as RemoteMessage/User/{userId}/GetChangesSince/{lastRemoteMessageId}.
            var resource = new Resource(new Uri(RestHandlerEndpoints.GetRemoteMessageChangesSince(userId.ToString(), lastRemoteMessageId.ToString()), UriKind.Relative))
                .WithHeader("ClientSecretToken", clientSecretToken);
            var result = await _httpClient.Get(resource);

            if (result.Succeeded)
            {
                var content = result.ContentAsString();
                return new Result<List<RemoteMessageDto>>(_serialiser.Deserialise<List<RemoteMessageDto>>(content));
            }
            else
            {
                // The client's error is passed straight through, so callers see the transport or
                // server failure as this Result's error.
                return new Result<List<RemoteMessageDto>>(result.Error.Value);
            }
        }

        public async Task<Result<Maybe<Guid>>> GetLast(Guid userId,  NonEmptyString clientSecretToken)
        {
            var resource = new Resource(new Uri(RestHandlerEndpoints.GetRemoteMessageLast(userId.ToString()), UriKind.Relative))
                .WithHeader("ClientSecretToken", clientSecretToken);
            var result = await _httpClient.Get(resource);

            // Checked before Succeeded so that a 404 always comes back as a successful Result
            // holding Nothing, whatever Succeeded reports for that status.
            if (result.StatusCode == HttpStatusCode.NotFound)
            {
                return new Result<Maybe<Guid>>(Maybe<Guid>.Nothing); // no last remote message, not an error
            }
            if (result.Succeeded)
            {
                var content = result.ContentAsString();
                // On success the body must deserialise to a single Guid, which ToMaybe wraps as
                // the present value.
                return new Result<Maybe<Guid>>(_serialiser.Deserialise<Guid>(content).ToMaybe());
            }
            else
            {
                return new Result<Maybe<Guid>>(result.Error.Value);
            }
        }
    }
}
