/*
 * Builds a new, unstarted HubConnection for the location hub from the configured base URL plus the
 * hub endpoint. Access tokens are read from stored credentials when the client asks for them, and
 * only while the application state has a user id. The connection reconnects automatically, uses
 * Newtonsoft JSON payloads through a contract resolver given an empty converter map, and sends
 * SignalR's own logging at Error level and above to the injected shim provider.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http.Connections.Client;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using AlviVel.Common.Client.Auth;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Location.AppService.DataTransfer.Endpoints;
using AlviVel.Mobile.DataAccess.Config;
using AlviVel.Mobile.State;

namespace AlviVel.Mobile.Connections.API.Location.SignalR
{
    public class SignalRHubConnectionBuilder : ISignalRHubConnectionBuilder
    {
        private readonly IConfig _config;
        private readonly IApplicationState _applicationState;
        private readonly IStored<ITokenAuthCredentials> _storedAuthCredentials;
        private readonly ISignalRLoggingProviderShim _signalRLoggingProviderShim;

        public SignalRHubConnectionBuilder(
            IConfig config,
            IStored<ITokenAuthCredentials> storedAuthCredentials,
            IApplicationState applicationState,
            ISignalRLoggingProviderShim signalRLoggingProviderShim)
        {
            _config = config;
            _storedAuthCredentials = storedAuthCredentials;
            _applicationState = applicationState;
            _signalRLoggingProviderShim = signalRLoggingProviderShim;
        }

        public HubConnection Build()
        {
            // context: https://docs.microsoft.com/en-us/aspnet/core/signalr/authn-and-authz?view=aspnetcore-6.0
            // this was taken from the above article, optimised for c#
            // We're able to reuse the ask authentication library for SignalR
            // for this reason we'll need to make sure the TokenAuthProvider is as simple as possible
            // and can just rely on the stored token

            return new HubConnectionBuilder()
                .WithUrl(_config.LocationApiBaseUrl + HubConnectionEndpoints.LocationHub, options =>
                {
                    // The client calls this provider whenever it needs a token, so each connect
                    // reads the current stored token instead of one captured at build time.
                    options.AccessTokenProvider = async () =>
                    {
                        var maybeStoredCredentials = await _storedAuthCredentials.Get();
                        // Both checks must pass, a successful read and a user id present;
                        // otherwise the method returns null and the connection is attempted
                        // without a token.
                        if (maybeStoredCredentials.Succeeded && _applicationState.HasUserId)
                            return maybeStoredCredentials.Data.Value.AccessToken;

                        return default;
                    };
                })
                .WithAutomaticReconnect()
                .AddNewtonsoftJsonProtocol(
                    b => b.PayloadSerializerSettings.ContractResolver = new GenericContractResolver(new Dictionary<Type, JsonConverter>
                    {
                        // Add custom converters/serialisers for types here
                    })
                )
                .ConfigureLogging(logging =>
                {
                    // These filters cut the SignalR and HTTP connection categories down to errors,
                    // and the minimum level below does the same for every other category.
                    logging.AddFilter("Microsoft.AspNetCore.SignalR", Microsoft.Extensions.Logging.LogLevel.Error);
                    logging.AddFilter("Microsoft.AspNetCore.Http.Connections", Microsoft.Extensions.Logging.LogLevel.Error);
                    logging.SetMinimumLevel(Microsoft.Extensions.Logging.LogLevel.Error);
                    // Only entries that pass the filters above reach the shim, which forwards
                    // SignalR's logging into the app's own provider.
                    logging.AddProvider(_signalRLoggingProviderShim);
                })
                .Build();
        }
    }
}
