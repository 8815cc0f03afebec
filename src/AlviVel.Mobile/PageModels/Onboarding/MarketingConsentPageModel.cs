/*
 * Records the user's marketing consent during onboarding and then moves on to the
 * NearlyTherePageModel page. When the consent switch is set, Continue loads the current user from
 * local storage, stamps the consent time, and saves the user both remotely and locally. It then
 * marks the consent step complete in the shared application state. For a V1 upgrade it also flags
 * the upgrade as done and gives the next page the upgrade flag before pushing it.
 */
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Mobile.Facades.User;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.ResultTypes;
using AlviVel.Mobile.Services.API;
using AlviVel.Mobile.Services.Connectivity;
using AlviVel.Mobile.Services.State;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Xamvvm.Core;
using static AlviVel.Common.Logging.LogEntry;

namespace AlviVel.Mobile.PageModels.Onboarding
{
    public class MarketingConsentPageModel : AlviVelPageModel
    {
        private readonly IApplicationState _state;
        private readonly IAlviVelApiService _service;
        private readonly ITimeNow _timeNow;
        private readonly IUserFacade _userFacade;
        private readonly IConnectivity _connectivity;

        /// <summary>
        /// Resolves each dependency from the container and forwards it to the constructor that
        /// takes all five explicitly.
        /// </summary>
        public MarketingConsentPageModel() : this(
            IoC.AlviVelIoC.Resolve<IApplicationState>(),
            IoC.AlviVelIoC.Resolve<IAlviVelApiService>(),
            IoC.AlviVelIoC.Resolve<ITimeNow>(),
            IoC.AlviVelIoC.Resolve<IUserFacade>(),
            IoC.AlviVelIoC.Resolve<IConnectivity>()
            )
        {

        }

        public MarketingConsentPageModel(
            IApplicationState state,
            IAlviVelApiService service,
            ITimeNow timeNow,
            IUserFacade userFacade,
            IConnectivity connectivity)
        {
            _state = state;
            _service = service;
            _timeNow = timeNow;
            _userFacade = userFacade;
            _connectivity = connectivity;

            ContinueCommand = Xamvvm.Core.BaseCommand.FromTask(f => Continue());
        }

        /// <summary>
        /// If the user did not opt in, the network check and save are skipped, and only the step
        /// completion and navigation run.
        /// </summary>
        private async Task Continue()
        {
            if (IsMarketingConsentedTo)
            {
                // With no connection the method returns before MarketingConsentComplete is set, so
                // the user stays on this page and can try again.
                if (!(await NetworkConnectionAvailable()))
                {
                    return;
                }

                var userId = _state.UserId;

                IsBusy = true;

                var apiResult = await _userFacade.GetFromLocal(userId);

                // A failed local lookup is only logged. Consent is then not saved, but onboarding
                // still goes on to the next page.
                if (apiResult.Success)
                {
                    var user = apiResult.Value;
                    // The consent time is taken in UTC from the injected clock.
                    user.MarketingConsentedToAt = _timeNow.UtcNow;
                    L.Log(Debug(this, LogData.Create("Marketing consented to", user)));
                    await _userFacade.SaveRemoteAndStoreLocal(user);
                }
                else
                {
                    L.Log(Debug(this, $"API couldn't find user with id: {userId}"));
                }

                // Cleared only after the save has been awaited, or after a failed lookup has been
                // logged.
                IsBusy = false;
            }

            _state.MarketingConsentComplete = true;

            var v1Upgrade = _state.IsUpgradingFromV1();

            if (v1Upgrade)
            {
                _state.UpgradePreviouslyCompleted = true;
                // Hands the cache an instance built with the upgrade flag, because the
                // parameterless NearlyTherePageModel constructor sets IsV1UpgradeFlow to false.
                this.GetPageFromCache<NearlyTherePageModel>(new NearlyTherePageModel(v1Upgrade));
            }

            await this.PushPageFromCacheAsync<NearlyTherePageModel>();
        }

        public ICommand ContinueCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public bool IsMarketingConsentedTo
        {
            get => GetField<bool>();
            set => SetField(value);
        }
    }
}
