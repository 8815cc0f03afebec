/*
 * Registers and deregisters an app installation for push notifications through REST calls on an
 * injected HTTP client. Both operations build a relative URI from the installation id and add the
 * client secret token as a ClientSecretToken header. Each one reduces the HTTP outcome to a plain
 * success or failure Result with no error detail. Registration sends the DTO as a JSON body with
 * PUT, while deregistration sends a DELETE with no body.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using JetBrains.Annotations;
using AlviVel.Common.Client.Rest;
using AlviVel.Common.Client.Rest.Content;
using AlviVel.Common.PushNotifications;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Support.PushNotification.Dto;

namespace AlviVel.Common.Client.Service
{
    public class PushRegistrationApi : IPushRegistrationApi
    {
        private readonly IAlviVelHttpClient _httpClient;
        private readonly ISerialisation _serialiser;

        public PushRegistrationApi([NotNull] IAlviVelHttpClient httpClient, [NotNull] ISerialisation serialiser)
        {
            _httpClient = httpClient ?? throw new ArgumentNullException(nameof(httpClient));
            _serialiser = serialiser ?? throw new ArgumentNullException(nameof(serialiser));
        }

        /// <summary>
        /// The installation id is a Guid value type, so only the DTO and the token need null
        /// checks. Its default string form, in hyphenated D format, is passed to the endpoint
        /// builder for the path.
        /// </summary>
        public async Task<Result> RegisterForNotification(Guid installationId,
            [NotNull] PushRegistrationDto pushRegistration, NonEmptyString clientSecretToken)
        {
            if (pushRegistration == null) throw new ArgumentNullException(nameof(pushRegistration));
            if (clientSecretToken == null) throw new ArgumentNullException(nameof(clientSecretToken));
            
            var body = JsonBody.From(pushRegistration, _serialiser);
            var resource = new Resource(new Uri(RestHandlerEndpoints.PushNotificationRegister(installationId.ToString()), UriKind.Relative))
                .WithHeader("ClientSecretToken", clientSecretToken);
            var response = await _httpClient.Put(resource, body);
            // The HTTP error is dropped, so callers only learn whether the call succeeded.
            return response.Succeeded ?  Result.Success() : Result.Failure();
        }
        
        /// <summary>
        /// Needs no DTO, because the installation id in the path and the token header make up the
        /// whole request.
        /// </summary>
        public async Task<Result> DeregisterForAllNotification(Guid installationId, NonEmptyString clientSecretToken)
        {
            if (clientSecretToken == null) throw new ArgumentNullException(nameof(clientSecretToken));
            
            var resource = new Resource(new Uri(RestHandlerEndpoints.PushNotificationDeregister(installationId.ToString()), UriKind.Relative))
                .WithHeader("ClientSecretToken", clientSecretToken);
            var response = await _httpClient.Delete(resource);
            return response.Succeeded ?  Result.Success() : Result.Failure();
        }
    }
}
