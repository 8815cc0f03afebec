/*
 * Fetches the badge page for one of the current user's dogs through the inherited generic Get
 * helper.
 */
using AlviVel.Activity.AppService.DataTransfer.Dtos;
using AlviVel.AwardService.DataTransfer;
using AlviVel.AwardService.DataTransfer.Dtos;
using AlviVel.Common.Client.Auth;
using AlviVel.Common.Client.Rest;
using AlviVel.Common.Client.Rest.Content;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Mobile.State;
using AlviVel.Sdk.ClientApi;
using System;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Connections.API.Badge
{
    public class BadgeClientApi : AlviVelApiBase, IBadgeClientApi
    {
        /// <summary>
        /// Supplies the UserId that is read when the endpoint delegate runs.
        /// </summary>
        private readonly IApplicationState _applicationState;

        public BadgeClientApi(
            IStored<ITokenAuthCredentials> storedAuthCredentials, 
            ISerialisation serialisation, 
            IAlviVelHttpClient alviVelHttpClient,
            IApplicationState applicationState,
            ILogger logger)
            : base(alviVelHttpClient, storedAuthCredentials, serialisation, logger)
        {
            _applicationState = applicationState;
        }
        
        public async Task<Result<BadgePageDto>> GetBadgePage(Guid dogId)
        {
            // The endpoint is passed as a delegate, so UserId is read only when Get calls it, not
            // when GetBadgePage is entered; Get's result is returned as is.
            return await Get<BadgePageDto>(() => AwardRestEndpoints.GetBadges(_applicationState.UserId, dogId));
        }
    }
}
