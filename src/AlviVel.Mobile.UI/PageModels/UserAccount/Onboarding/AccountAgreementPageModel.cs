/*
 * Lets a new user accept the terms of use and the privacy policy, then creates the account. The
 * two agreement flags together drive NextIsEnabled and are cleared every time the page appears,
 * while Init supplies the email and password from an earlier step. CreateAccount keeps the loading
 * state visible for a minimum time, checks the network, normalises the email and calls the account
 * API. A non-empty auth id is written to shared state and the confirm-email page is pushed. An
 * empty id is resolved through the service's AuthErrors into either the "we know you" page or a
 * failed state, and unexpected exceptions set Failed with a generic message.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Legacy.Client.Auth;
using AlviVel.Common.Logging;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.Interfaces.Connections.API;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Facades.Breeds;
using AlviVel.Mobile.UI.Pages;
using AlviVel.Mobile.UI.Services.Notification.Registration;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.Utilities.Exceptions;
using AlviVel.Sdk.Configuration;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.UserAccount.Onboarding
{
    using AlviVelException = AlviVel.Mobile.Utilities.Exceptions.AlviVelException;

    public class AccountAgreementPageModel : UserAccountBasePageModel
    {
        public AccountAgreementPageModel(
            IMessenger messenger,
            IPageFinder pageFinder,
            IApplicationState state,
            IBreedFacade breedFacade,
            IAlviVelDatabase database,
            IModalService modalService,
            IAlviVelApiService alvivelApiService,
            INavigationAnimationService navigationService,
            IPushRegistrationUpdaterService pushRegistrationUpdaterService,
            ISignInNavigator signInNavigator)
            : base(messenger, pageFinder, state, breedFacade, database, modalService, alvivelApiService,
                navigationService, pushRegistrationUpdaterService, signInNavigator)
        {
            TermsOfUseAgreed = false;
            PrivacyPolicyUnderstood = false;
            // Starts in Complete so that no loading indicator shows before the user acts.
            CurrentLoadingState = Services.State.LoadingState.Complete;

            QuitCommand = new BaseCommand(t => Quit());
            CreateAccountCommand = new BaseCommand(t => CreateAccount());

            ViewTermsOfUseCommand = new BaseCommand(t => _openUrlService.NewAccountTerms());
            ViewPrivacyPolicyCommand = new BaseCommand(t => _openUrlService.NewAccountPrivacyPolicy());
        }

        /// <summary>
        /// Both flags are cleared before the base call on every appearance, so a user who comes
        /// back to this page must tick both again.
        /// </summary>
        public override void OnAppearing()
        {
            TermsOfUseAgreed = false;
            PrivacyPolicyUnderstood = false;

            base.OnAppearing();
        }

        /// <summary>
        /// Must be called before CreateAccount: with Email still null, Email.Trim() throws, the
        /// catch below handles it, and the state ends as Failed with the generic message.
        /// </summary>
        public void Init(string email, string password)
        {
            Email = email;
            Password = password;
        }

        private async Task Quit()
        {
            // Shared state is cleared before the stack is popped to its root.
            _state.Clear();
            await _navigationService.PopToRoot(true);
        }

        private async Task CreateAccount()
        {
            CurrentLoadingState = Services.State.LoadingState.Loading;

            // The delay comes before the network check, so the loading state stays visible for at
            // least this long even when the check fails at once.
            await Task.Delay(TimingConfiguration.Loading.MinimumLoadStateVisibility);

            if (!await NetworkConnectionAvailable())
            {
                // With no network, the state returns to Complete and no ErrorMessage is set here.
                CurrentLoadingState = Services.State.LoadingState.Complete;
                return;
            }

            try
            {
                Email = Email.Trim().ToLower();
                Guid authId = await _service.CreateUserAccount(Email, Password);

                // Guid.Empty is what signals that creation failed; the reasons are then read from
                // _service.AuthErrors.
                if (authId == Guid.Empty)
                {
                    if (_service.AuthErrors == null || _service.AuthErrors.Count == 0)
                    {
                        // This is caught below, so an empty error list also ends as Failed with
                        // the generic message.
                        throw new AlviVelException("User account creation failed, server returned no errors",
                            AlviVelException.ExternalCode.UserApiReturnedErrorButErrorNotPresentInResponse);
                    }

                    // Both branches break, so only the first error is ever inspected: an email
                    // error or email-in-use leads to WeKnowYou, and any other code sets Failed
                    // without changing ErrorMessage.
                    foreach (AuthError err in _service.AuthErrors)
                    {
                        // on failure check why account creation has failed.
                        if (err.Code == AuthErrorCode.EmailError || err.Code == AuthErrorCode.EmailInUse)
                        {
                            await _navigationService.Push<WeKnowYouPageModel>(pm => pm.Init(Email));
                            CurrentLoadingState = Services.State.LoadingState.Complete;
                            break;
                        }

                        CurrentLoadingState = Services.State.LoadingState.Failed;
                        break;
                    }
                }
                else
                {
                    // Shared state is filled in before the confirm page is pushed, so that page
                    // can read the new auth id and email.
                    _state.AuthId = authId;
                    _state.Email = Email;
                    _state.VerifyMagicCode = true;

                    VerifyRequired = true;

                    await _navigationService.Push<ConfirmEmailPageModel>(pm => pm.Init(Email, Password));

                    CurrentLoadingState = Services.State.LoadingState.Complete;
                }
            }
            catch (Exception ex)
            {
                // This catch also covers exceptions from trimming the email, from the API call and
                // from either navigation push.
                L.Log(LogEntry.Error(nameof(AccountAgreementPageModel), LogData.Create(ex)));
                CurrentLoadingState = Services.State.LoadingState.Failed;
                ErrorMessage = Resources.AuthResources.AccountCreationUnexpectedFailure;
            }
        }

        /// <summary>
        /// True only when both agreements are ticked.
        /// </summary>
        public bool NextIsEnabled => PrivacyPolicyUnderstood && TermsOfUseAgreed;

        public bool PrivacyPolicyUnderstood
        {
            get => GetField<bool>();
            // NextIsEnabled is passed alongside the property, since the derived value changes
            // whenever either flag does; the same applies to TermsOfUseAgreed.
            set => SetField(value, () => PrivacyPolicyUnderstood, () => NextIsEnabled);
        }

        public bool TermsOfUseAgreed
        {
            get => GetField<bool>();
            set => SetField(value, () => TermsOfUseAgreed, () => NextIsEnabled);
        }

        public Services.State.LoadingState CurrentLoadingState
        {
            get => GetField<Services.State.LoadingState>();
            set => SetField(value);
        }

        public string ErrorMessage
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public ICommand QuitCommand { get; }

        public ICommand CreateAccountCommand { get; }

        public ICommand ViewTermsOfUseCommand { get; }

        public ICommand ViewPrivacyPolicyCommand { get; }
    }
}
