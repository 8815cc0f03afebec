/*
 * Runs an action only after two gates pass: the phone must be online, and a forced membership
 * cache reset must succeed. Progress is reported through the supplied reporter as PhoneOffline,
 * InProgress, FailedToCheckServer or ChecksPassed. A failed gate returns without running the
 * action.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Shared.Monad;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Sdk.Parts;

namespace AlviVel.Mobile.UI.Services.Gatekeeper
{
    public class FetchingGatekeeper : IFetchingGatekeeper, IGateKeeper<Task>
    {
        private readonly IConnectivity _connectivity;
        private readonly ILogger _logger;
        private readonly IMembershipSdkPart _membershipSdkPart;

        public FetchingGatekeeper(IConnectivity connectivity, IMembershipSdkPart membershipSdkPart, ILogger logger)
        {
            _connectivity = connectivity;
            _membershipSdkPart = membershipSdkPart;
            _logger = logger;
        }

        public async Task TryToProceed(Func<Task> proceedingAction, IGatekeeperStatusReporter statusReporter)
        {
            if (statusReporter == null) throw new ArgumentNullException(nameof(statusReporter));

            // When offline, the method exits before InProgress is reported, so the reporter moves
            // straight to PhoneOffline.
            if (!_connectivity.IsConnected)
            {
                statusReporter.ChangeStatus(PrefetchStatus.PhoneOffline);
                return;
            }
            statusReporter.ChangeStatus(PrefetchStatus.InProgress);

            if (!await RefreshMemberships())
            {
                statusReporter.ChangeStatus(PrefetchStatus.FailedToCheckServer);
                return;
            }
            
            // ChecksPassed is set before the action runs, so listeners see it even if the action
            // later throws.
            statusReporter.ChangeStatus(PrefetchStatus.ChecksPassed);

            await proceedingAction();
        }

        private async Task<bool> RefreshMemberships()
        {
            // A failed reset is logged at info level with its error and becomes false; a
            // successful reset gives true.
            Result preFetchResult = await _membershipSdkPart.ForceCacheReset();
            
            if (preFetchResult.Failed)
            {
                _logger.Log(LogEntry.Info(this, LogData.Create("Unable to retrieve memberships prior to fetch", preFetchResult.Error.Value)));
            }

            return preFetchResult.Succeeded;
        }
    }
}
