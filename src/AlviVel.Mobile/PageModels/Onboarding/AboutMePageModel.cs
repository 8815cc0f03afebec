/*
 * Drives the onboarding step where a new user enters first name, last name, mobile number and
 * postcode. The constructor stamps the terms and privacy consent times on a fresh user record,
 * reuses the legacy user id when upgrading, marks the app as onboarding, pre-fills names from
 * legacy state and subscribes to invalid-credentials messages. ContinueCommand runs SaveUser,
 * which trims the fields, validates them, checks the network and then creates the user through the
 * API service. A created user, or one fetched again when the service says it already exists, is
 * stored locally and the flow moves on to the marketing consent page; other failures open the
 * error page.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Localisation.Culture;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Mobile.Database;
using AlviVel.Mobile.Facades.Breeds;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.PageModels.Auth;
using AlviVel.Mobile.Pages.Onboarding;
using AlviVel.Mobile.Services.API;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using AlviVel.Mobile.Validators;
using Xamarin.Forms;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Onboarding
{
    public class AboutMePageModel : AlviVelPageModel
    {
        private AlviVel.Common.Time.ITimeNow _timeNow;

        private readonly IApplicationState _state;

        private readonly IAlviVelApiService _service;

        private readonly IMessenger _messenger;

        public string FirstName
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public string LastName
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public string MobileNumber
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public string PostCode
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public string FirstNameError
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public string LastNameError
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public string MobileNumberError
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public string PostCodeError
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public ICommand ContinueCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        /// <summary>
        /// The single user record built up across Continue attempts. Its Id is set here only for
        /// legacy upgrades, and its Email is filled on the first save.
        /// </summary>
        private readonly Models.User _user;

        private bool _loaded;

        public AboutMePageModel() : this(
            AlviVelIoC.Resolve<IApplicationState>(),
            AlviVelIoC.Resolve<IAlviVelApiService>(),
            AlviVelIoC.Resolve<IMessenger>(),
            AlviVelIoC.Resolve<ITimeNow>())
        {
        }

        /// <summary>
        /// No base constructor is named, so AlviVelPageModel's parameterless constructor runs first
        /// and resolves the shared services; this is why L can already be used below.
        /// </summary>
        public AboutMePageModel(
            IApplicationState state,
            IAlviVelApiService service,
            IMessenger messenger,
            ITimeNow timeNow)
        {
            _state = state;

            _service = service;

            _messenger = messenger;

            _timeNow = timeNow;

            // Read once so that both consent timestamps are identical.
            UtcTime now = _timeNow.UtcNow;

            _user = new Models.User();

            // Both flags must be set. Otherwise the timestamps stay undefined and an error is
            // logged, but the page is still built.
            if (_state.TermsOfUseAgreedTo && _state.PrivacyPolicyUnderstood)
            {
                _user.TermsOfUseAgreedToAt = now;
                _user.PrivacyPolicyUnderstoodAt = now;
            }
            else
            {
                _user.TermsOfUseAgreedToAt = UtcTime.Undefined;
                _user.PrivacyPolicyUnderstoodAt = UtcTime.Undefined;
                L.Log(LogEntry.Error(this, LogData.Create("User has reached the about-me page without agreeing to the terms.", _state)));
            }

            if (_state.IsUpgradingFromV1())
            {
                _user.Id = _state.LegacyUserId;
            }

            _state.IsOnboarding = true;

            // The command's argument is ignored.
            ContinueCommand = BaseCommand.FromTask(
                (_) => SaveUser());

            // Removed again in Dispose. While subscribed, an invalid-credentials message opens the
            // password check page.
            _messenger.Subscribe<InvalidCredentialsMessage>(
                this,
                HandleInvalidCredentialsMessage);

            PreFillFields();
        }

        /// <summary>
        /// All four fields are checked every time, and each error property is cleared first, so a
        /// stale message disappears once its field is fixed. The return value comes from the
        /// validator's own Valid flag, not from the four results read here.
        /// </summary>
        private bool IsValid()
        {
            FirstNameError = null;
            LastNameError = null;
            PostCodeError = null;
            MobileNumberError = null;
            var validator = new UserValidator();

            var firstNameError = validator.ValidateFirstName(FirstName);
            if (!firstNameError.IsValid)
            {
                FirstNameError = firstNameError.Message;
            }

            var lastNameError = validator.ValidateFirstName(LastName);
            if (!lastNameError.IsValid)
            {
                LastNameError = lastNameError.Message;
            }

            var postCodeError = validator.ValidatePostalCode(PostCode);
            if (!postCodeError.IsValid)
            {
                PostCodeError = postCodeError.Message;
            }

            var mobileNumberError = validator.ValidateMobileNumber(MobileNumber);
            if (!mobileNumberError.IsValid)
            {
                MobileNumberError = mobileNumberError.Message;
            }

            return validator.Valid;
        }

        /// <summary>
        /// Null or whitespace-only values are left untouched; any other value loses its leading and
        /// trailing whitespace, so " Sam " becomes "Sam".
        /// </summary>
        private void Trim()
        {
            if (!string.IsNullOrWhiteSpace(this.FirstName))
            {
                this.FirstName = this.FirstName.Trim();
            }

            if (!string.IsNullOrWhiteSpace(this.LastName))
            {
                this.LastName = this.LastName.Trim();
            }

            if (!string.IsNullOrWhiteSpace(this.PostCode))
            {
                this.PostCode = this.PostCode.Trim();
            }

            if (!string.IsNullOrWhiteSpace(this.MobileNumber))
            {
                this.MobileNumber = this.MobileNumber.Trim();
            }
        }

        private async Task SaveUser()
        {
            // Remove whitespace
            Trim();

            if (!IsValid())
            {
                return;
            }

            if (await NetworkConnectionAvailable() == false)
            {
                return;
            }

            Exception unexpected = null;

            IsBusy = true;
            // Set only for the already-exists case, while unexpected is set for every other
            // failure, so at most one of the two is ever set.
            var alreadyExists = false;

            try
            {
                try
                {
                    EnsureEmailAddress();

                    var culture = GetCurrentCulture();

                    // make up remaining properties we need for a new user
                    _user.FirstName = FirstName;
                    _user.LastName = LastName;
                    _user.PostalCode = PostCode;
                    _user.MobileNumber = MobileNumber;
                    _user.Culture = culture.Name;

                    // A null result leaves the user on this page without an error.
                    var result = await _service.SaveUser(_user);

                    if (result != null)
                    {
                        await StoreUserAndRedirect(result);
                    }
                }
                catch (AlviVelException alviVelEx)
                {
                    // An existing account is not treated as an error: a warning is logged and the
                    // stored account is fetched afterwards.
                    if (alviVelEx.Code == AlviVelException.ExternalCode.SaveUserFailureExists)
                    {
                        L.Log(LogEntry.Warn(this, LogData.Create(alviVelEx, $"User already exists when creating account for {_user.Id} {_user.Email} {_user.FirstName} {_user.LastName}")));
                        alreadyExists = true;
                    }
                    else
                    {
                        L.Log(LogEntry.Error(this, LogData.Create(alviVelEx)));
                        unexpected = alviVelEx;
                    }
                }
                catch (Exception ex)
                {
                    L.Log(LogEntry.Error(this, LogData.Create(ex)));
                    unexpected = ex;
                }
            }
            finally
            {
                // In the normal and already-exists paths this receives null and does nothing; only
                // after it returns is the existing user fetched.
                await ReportAndShowErrorPage(unexpected, AlviVelException.ExternalCode.CreateUserFailure);

                if (alreadyExists)
                {
                    await GetUserAndContinue();
                }
            }

            IsBusy = false;
        }

        /// <summary>
        /// Fetches the account by _user.Id, which is the legacy id for upgrades. Any failure opens
        /// the error page, reporting CreateUserFailureExists unless the exception is an
        /// AlviVelException with its own code.
        /// </summary>
        private async Task GetUserAndContinue()
        {
            IsBusy = true;

            Exception unexpected = null;
            try
            {
                var result = await _service.GetUser(_user.Id);

                if (result != null)
                {
                    await StoreUserAndRedirect(result);
                }
            }
            catch (Exception ex)
            {
                L.Log(LogEntry.Error(this, LogData.Create(ex)));
                unexpected = ex;
            }
            finally
            {
                IsBusy = false;

                await ReportAndShowErrorPage(unexpected, AlviVelException.ExternalCode.CreateUserFailureExists);
            }

            IsBusy = false;
        }

        /// <summary>
        /// Writes the returned user to the local database, records its Id in application state,
        /// starts the breed fetch and moves on to the marketing consent page. Busy is cleared
        /// before the push so this page is not left marked busy.
        /// </summary>
        private async Task StoreUserAndRedirect(Models.User user)
        {
            IAlviVelDatabase db = AlviVelIoC.Resolve<IAlviVelDatabase>();

            // store the user
            await db.UserRepository.InsertOrUpdateUser(user);

            // The Id comes from the service result, not from _user, so later code uses the stored
            // account's id.
            _state.UserId = user.Id;
            AlviVelIoC.Resolve<IBreedFacade>().Fetch();

            // cleanup and redirect
            IsBusy = false;
            await this.PushPageFromCacheAsync<MarketingConsentPageModel>();
        }

        /// <summary>
        /// Fills the email from application state only when it is empty. If reading the state
        /// throws, the error is logged and rethrown, so SaveUser's general catch opens the error
        /// page.
        /// </summary>
        private void EnsureEmailAddress()
        {
            if (string.IsNullOrEmpty(_user.Email))
            {
                try
                {
                    _user.Email = _state.Email;
                }
                catch (Exception ex)
                {
                    L.LogError(ex, $"The email address was not in user state {_user.Id}");
                    throw;
                }
            }
        }

        /// <summary>
        /// Skipped once an upgrade has completed; otherwise non-empty legacy names are copied in,
        /// trimmed.
        /// </summary>
        private void PreFillFields()
        {
            if (_state.UpgradePreviouslyCompleted)
            {
                return;
            }

            if (!string.IsNullOrEmpty(_state.LegacyFirstName))
            {
                FirstName = _state.LegacyFirstName.Trim();
            }

            if (!string.IsNullOrEmpty(_state.LegacyLastName))
            {
                LastName = _state.LegacyLastName.Trim();
            }
        }

        /// <summary>
        /// The stack check stops a second password check page from being pushed while one is
        /// showing. The push is run on the main thread, and its failures are only logged.
        /// </summary>
        private void HandleInvalidCredentialsMessage(object sender, InvalidCredentialsMessage message)
        {
            if (HasPasswordCheckPageBeenPushed() == false)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        await this.PushModalPageAsNewInstanceAsync<PasswordCheckNavigationPageModel>();
                    }
                    catch (Exception ex)
                    {
                        L.Log(LogEntry.Error(this, LogData.Create(ex, "Failed to show password check")));
                    }
                });
            }
        }

        /// <summary>
        /// Falls back to the invariant culture if the culture accessor cannot be resolved or
        /// throws, so saving continues. The chosen culture's Name is what goes into the user's
        /// Culture.
        /// </summary>
        private CultureInfo GetCurrentCulture()
        {
            CultureInfo culture = CultureInfo.InvariantCulture;

            try
            {
                culture = AlviVelIoC.Resolve<ICultureAccessor>().GetCurrentCulture();
            }
            catch (Exception ex)
            {
                L.Log(LogEntry.Error(this, LogData.Create(ex, "Could not load culture info from dependency service in AboutMePageModel, default culture used")));
            }

            return culture;
        }

        /// <summary>
        /// Unsubscribes from the messenger so the handler can no longer fire after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            _messenger?.Unsubscribe<InvalidCredentialsMessage>(this);
        }
    }
}
