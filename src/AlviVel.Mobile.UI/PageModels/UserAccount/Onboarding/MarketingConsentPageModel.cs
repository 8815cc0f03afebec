/*
 * Asks a newly signed-up user to accept or refuse marketing, then moves on to the all-done page.
 * The two Option fields make up the choice list, and SelectedOption drives UserSelectedAnOption
 * and IsMarketingConsentedTo. Continue first requires connectivity. On consent it fetches the user
 * remotely, stamps the consent and modification times, saves remotely and locally, and marks
 * MarketingConsentComplete in state only when the saved copy carries the timestamp. A refusal
 * marks the step complete without any server call, and Cancel returns to the start navigation page
 * or pops.
 */
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.Interfaces.Connections.API;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Facades.Breeds;
using AlviVel.Mobile.UI.Facades.User;
using AlviVel.Mobile.UI.PageModels.UserAccount.Auth;
using AlviVel.Mobile.UI.PageModels.UserAccount.NavigationPageModels;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Notification.Registration;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Utilities;
using AlviVel.Mobile.UI.Views.Library;
using AlviVel.Mobile.Utilities.Exceptions;
using AlviVel.Xamvvm.Core;
using AlviVel.Xamvvm.Forms;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using AlviVel.Common.Shared;

namespace AlviVel.Mobile.UI.PageModels.UserAccount.Onboarding
{
    using AlviVelException = AlviVel.Mobile.Utilities.Exceptions.AlviVelException;

    public class MarketingConsentPageModel : UserAccountBasePageModel
    {
        private readonly ITimeNow _timeNow;
        private readonly IUserFacade _userFacade;
        private readonly IConnectivity _connectivity;

        public MarketingConsentPageModel(ITimeNow timeNow, IUserFacade userFacade, IConnectivity connectivity, IMessenger messenger,
            IPageFinder pageFinder, IApplicationState state, IBreedFacade breedFacade,
            IAlviVelDatabase database, IModalService modalService, IAlviVelApiService alvivelApiService, INavigationAnimationService navigationService,
            IPushRegistrationUpdaterService pushRegistrationUpdaterService, ISignInNavigator signInNavigator)
            : base(messenger, pageFinder, state, breedFacade, database, modalService, alvivelApiService, navigationService,
                  pushRegistrationUpdaterService, signInNavigator)
        {
            _timeNow = timeNow;
            _userFacade = userFacade;
            _connectivity = connectivity;

            ContinueCommand = new BaseCommand(_ => Continue());
            CancelCommand = new BaseCommand(async _ =>
            {
                // When this flow's navigation page is the application's main page, it is swapped
                // for the cached start navigation page rather than popped.
                if (Application.Current.MainPage is BaseNavigationPage<MarketingConsentNavigationPageModel>)
                    Application.Current.MainPage = this.GetPageFromCache<StartNavigationPageModel>() as NavigationPage;
                else
                    await _navigationService.Pop();
            });

            // Field initializers run before the constructor body, so both options already exist
            // here. The list must hold these same instances, because IsMarketingConsentedTo
            // compares by reference.
            Options = new List<Option>
            {
                ConfirmOption,
                RejectOption
            };
        }

        public ICommand ContinueCommand { get => GetField<ICommand>(); set => SetField(value); }
        public Option ConfirmOption = new Option("Confirm", OnboardingResources.MarketingConsentConfirmation);
        public Option RejectOption = new Option("Refuse", OnboardingResources.MarketingConsentRefuse);

        public List<Option> Options { get => GetField<List<Option>>(); set => SetField(value); }

        public Option SelectedOption
        {
            get => GetField<Option>();
            // Also raises change notification for UserSelectedAnOption, which is derived from this
            // value.
            set => SetField(value, () => SelectedOption, () => UserSelectedAnOption);
        }

        public bool UserSelectedAnOption
        {
            get => SelectedOption != null;
        }
        /// <summary>
        /// A reference comparison with ConfirmOption: null or RejectOption both mean no consent.
        /// </summary>
        public bool IsMarketingConsentedTo => SelectedOption == ConfirmOption;

        public async Task Continue()
        {
            // When offline, an alert is shown and nothing is changed, so the user can press
            // Continue again.
            if (!await CheckNetworkConnectionAvailable())
                return;

            if (IsMarketingConsentedTo)
            {
                // The user record is read from the API by the id held in application state.
                var userId = _state.UserId;
                IsBusy = true;
                var user = await _service.GetUserRemote(userId); 

                if (user != null)
                {
                    // One timestamp feeds both fields, so the consent time and the last-modified
                    // time match exactly.
                    var now = _timeNow.UtcNow;
                    user.MarketingConsentedToAt = now;
                    user.LastModified = now;

                    L.Log(LogEntry.Debug(this, LogData.Create("Marketing consented to", user)));

                    var saveResult = await _userFacade.SaveRemoteAndStoreLocal(user);

                    // Completion requires a successful save that returned a user whose consent
                    // time is set. Any other outcome shows error MarketingConsent1802 and stays on
                    // this page.
                    if (saveResult.Success && saveResult.HasValue && saveResult.Value.MarketingConsentedToAt != null)
                    {
                        _state.MarketingConsentComplete = true;
                    }
                    else
                    {
                        var message = "Marketing consent was not set when expected";
                        L.Log(LogEntry.Debug(this, $"{message} for: {userId}"));
                        var exception = new Exception(message);
                        await ReportAndShowErrorPage(exception, AlviVelException.ExternalCode.MarketingConsent1802);
                        return;
                    }
                }
                else
                {
                    // A null remote user is reported with the same 1802 code and stops navigation.
                    var message = "Could not find local user";
                    L.Log(LogEntry.Debug(this, $"{message} for: {userId}"));
                    var exception = new Exception(message);
                    await ReportAndShowErrorPage(exception, AlviVelException.ExternalCode.MarketingConsent1802);
                    return;
                }

                // Busy is cleared here only on success; the error paths clear it inside
                // ReportAndShowErrorPage.
                IsBusy = false;
            }
            else
            {
                // Refusing completes the step in application state with no server call.
                _state.MarketingConsentComplete = true;
            }

            // Both outcomes that reach this line navigate to the cached all-done page.
            await _navigationService.Push(_pageFinder.GetPageFromCacheAsAlviVelBasePage<AllDonePageModel>());
        }

        private async Task<bool> CheckNetworkConnectionAvailable()
        {
            if (!_connectivity.IsConnected)
            {
                await Dialogs.DisplayAlert(CommonResources.OfflineCheckTitle, CommonResources.OfflineCheckContent, CommonResources.NavigationContinue);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Does nothing when given null; otherwise it clears busy before awaiting the error modal.
        /// </summary>
        private async Task ReportAndShowErrorPage(Exception unexpected, AlviVelException.ExternalCode extCode)
        {
            if (unexpected != null)
            {
                IsBusy = false;
                await _modalService.PushErrorModal(unexpected, extCode);
            }
        }
    }
}
