/*
 * Asks the SDK whether this app build must be upgraded, passing device, runtime and SDK versions.
 * If so, it returns the cached force-upgrade navigation page, otherwise Nothing. The check blocks
 * for a bounded time. A timeout, a cancellation or an exception is logged at debug level and
 * treated as no upgrade, so startup is not stopped by a failing check.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Common.DataSync;
using AlviVel.Common.Logging;
using AlviVel.Common.Support;
using AlviVel.Common.Support.AppVersioning;
using AlviVel.Maybe;
using AlviVel.Mobile.UI.PageModels.UserAccount.NavigationPageModels;
using AlviVel.Sdk;
using AlviVel.Xamvvm.Forms;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Services.Upgrade
{
    public class ForcedUpgradeService : IForcedUpgradeService
    {
        private readonly IValvoLiodk _sdk;
        private readonly IRuntimeVersion _runtimeVersion;
        private readonly DeviceVersion _deviceVersion;
        private readonly ILogger _logger;
        /// <summary>
        /// In milliseconds. It sets both the token's cancel-after delay and the Wait limit.
        /// </summary>
        private int _timeout = 2000;

        public ForcedUpgradeService(
            IValvoLiodk sdk,
            IRuntimeVersion runtimeVersion,
            DeviceVersion deviceVersion,
            ILogger logger)
        {
            _sdk = sdk;
            _runtimeVersion = runtimeVersion;
            _deviceVersion = deviceVersion;
            _logger = logger;
        }

        /// <summary>
        /// Blocks the calling thread for at most the timeout; a check still running then counts as
        /// no upgrade.
        /// </summary>
        public Maybe<NavigationPage> GetUpgradePageIfRequired()
        {
            var requiresUpgrade = false;
            // The token cancels after the timeout. If that happens before the outer task starts,
            // the task is cancelled and Wait throws, which the catch below absorbs.
            var cancellationToken = new CancellationTokenSource(_timeout).Token;
            try
            {
                // Task.Run keeps the awaited work off the caller's context, so waiting on it here
                // does not wait on that same context.
                var checkTask = Task.Run(async () =>
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    return await CheckAppNeedsUpgrade(cancellationToken);
                }, cancellationToken);
                // When Wait times out and returns false, Result is never read, so there is no
                // further blocking. A faulted or cancelled task makes Wait throw an
                // AggregateException instead.
                requiresUpgrade = checkTask.Wait(_timeout) && checkTask.Result;
            }
            catch (Exception e)
            {
                _logger.Log(LogEntry.Debug(this, LogData.Create(e)));
            }
            
            if (requiresUpgrade)
            {
                _logger.Log(LogEntry.Debug(this, LogData.Create("App needs force upgrade")));
            }

            return GetForceUpgradePageModelOrNothing(requiresUpgrade);
        }

        private Task<bool> CheckAppNeedsUpgrade(CancellationToken cancellationToken)
        {
            var sdkVersion = _sdk.Version.SdkVersion;
            var appInformation = new AppInformation(_deviceVersion, _runtimeVersion, sdkVersion);
            
            // The token only stops the work from starting. Once ForceAppUpgrade is running on the
            // thread pool, cancellation does not interrupt it.
            return Task.Run(() => _sdk.Version.ForceAppUpgrade(appInformation), cancellationToken);
        }

        private Maybe<NavigationPage> GetForceUpgradePageModelOrNothing(bool requiresUpgrade)
        {
            if (requiresUpgrade)
            {
                // The as cast yields null when the cached page is not a NavigationPage.
                var forceUpgradePage = Xamarin.Forms.Application.Current.GetPageFromCache<ForceUpgradeNavigationPageModel>() as NavigationPage;
                return forceUpgradePage.ToMaybe();
            }
            else
            {
                return Maybe<NavigationPage>.Nothing;
            }
        }
    }
}
