/*
 * Sets up the legacy API client's shared dependencies. The constructor throws
 * ArgumentNullException for any null argument before assigning anything, stores the base API,
 * logger and clock in read-only fields, and builds a request handler from the same logger.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading.Tasks;
using AlviVel.Common.Client.Rest.Legacy;
using AlviVel.Common.Legacy.Client.API;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Maybe;
using RestSharp;
using AlviVelApiRequestHandler = AlviVel.Common.Client.Rest.Legacy.AlviVelApiRequestHandler;

namespace AlviVel.Common.Client.API.Legacy
{
    public partial class AlviVelApi : IAlviVelApi
    {
        private readonly IAlviVelBaseApi _baseApi;
        private readonly ILogger _logger;
        private readonly ITimeNow _timeNow;
        /// <summary>
        /// Created inside the constructor rather than injected, so it always uses the logger passed
        /// to this constructor.
        /// </summary>
        private readonly AlviVelApiRequestHandler _requestHandler;

        public AlviVelApi(
            IAlviVelBaseApi baseApi,
            ILogger logger,
            ITimeNow timeNow
        )
        {
            if (baseApi == null) { throw new ArgumentNullException(nameof(baseApi), "[NullGuard] baseApi is null."); }
            if (logger == null) { throw new ArgumentNullException(nameof(logger), "[NullGuard] logger is null."); }
            if (timeNow == null) { throw new ArgumentNullException(nameof(timeNow), "[NullGuard] timeNow is null."); }

            _baseApi = baseApi;
            _logger = logger;
            _timeNow = timeNow;
            // Runs after the null checks, so the handler never receives a null logger.
            _requestHandler = new AlviVelApiRequestHandler(_logger);
        }
    }
}
