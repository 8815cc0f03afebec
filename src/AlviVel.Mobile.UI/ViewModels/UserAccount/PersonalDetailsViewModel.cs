/*
 * Backs a personal-details form with names, a mobile number, a country picker and a postcode
 * lookup that fills address lines, then saves the user remotely and locally. Init copies an
 * existing user into the bound properties and loads the sorted country list. Most property setters
 * call CheckIfPageValid when the value changes, so UserCanProceed follows the form as it is
 * edited. TryVerifyPostcode validates the postcode, then fetches addresses into _addressOptions,
 * which the SelectedAddress setter reads to copy lines into the form. SaveUser fetches or builds a
 * user, copies the form into it, saves it through the API and stores the result in the database
 * and application state, falling back to GetUserAndContinue on a terms-agreement conflict.
 */
#region
using System;
using System.Collections.Generic;
using AlviVel.Maybe;
using AlviVel.Common.Support;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Logging;
using AlviVel.Common.Localisation.Culture;
using AlviVel.Common.Shared;
using AlviVel.Mobile.Connections.API.Address;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.Interfaces.Connections.API;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Shared.Validation;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Extensions;
using AlviVel.Mobile.UI.PageModels;
using AlviVel.Mobile.UI.PageModels.UserAccount.Onboarding;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Views.Shared;
using AlviVel.Mobile.UI.Facades.Breeds;
using AlviVel.Mobile.Utilities.Exceptions;
using Xamarin.Forms;
using AlviVel.Xamvvm.Core;
using Address = AlviVel.Common.Legacy.DTO.Address;
using User = AlviVel.Mobile.Models.User;
using UserValidator = AlviVel.Mobile.UI.Services.Validators.UserValidator;

#endregion

namespace AlviVel.Mobile.UI.ViewModels.UserAccount
{
    /// <summary>
    /// Validation and the phone check are virtual, so a subclass can change what UserCanProceed
    /// requires; the concrete subclass below only sets prompt texts.
    /// </summary>
    public abstract class PersonalDetailsViewModel : AlviVelPageModel, IPersonalDetailsViewModel
    {
        private readonly IBreedFacade _breedFacade;
        private readonly IAlviVelDatabase _database;
        private readonly IAlviVelApiService _service;
        private readonly IModalService _modalService;
        private readonly ICultureAccessor _cultureAccessor;
        private readonly IApplicationState _applicationState;
        private readonly IAddressClientApi _addressClientApi;
        private readonly IPostcodeFormatter _postcodeFormatter;

        /// <summary>
        /// Set only by a successful address fetch in TryVerifyPostcode; the SelectedAddress setter
        /// matches against it by first address line.
        /// </summary>
        private IEnumerable<Address> _addressOptions;
        /// <summary>
        /// Backing delegate for the ValidPostcode event, whose add and remove accessors below match
        /// handlers by method.
        /// </summary>
        private EventHandler _validPostcode;
        /// <summary>
        /// Result of the last SaveOrUpdateUser call, returned by SaveUser as a Maybe; if a later
        /// save throws before that call returns, the earlier value stays and is returned again.
        /// </summary>
        private User _savedUser;
        /// <summary>
        /// The user given to Init; SaveUser reads only its two agreement timestamps, and only when
        /// it builds a new user.
        /// </summary>
        private User _initUser;

        public PersonalDetailsViewModel
        (
            IBreedFacade breedFacade,
            IAlviVelDatabase database,
            IAlviVelApiService service,
            IModalService modalService,
            ICultureAccessor cultureAccessor,
            IApplicationState applicationState,
            IAddressClientApi addressClientApi,
            IPostcodeFormatter postcodeFormatter
        )
        {
            _service = service;
            _database = database;
            _breedFacade = breedFacade;
            _modalService = modalService;
            _cultureAccessor = cultureAccessor;
            _applicationState = applicationState;
            _addressClientApi = addressClientApi;
            _postcodeFormatter = postcodeFormatter;

            // Starts empty so CountryOptions can be enumerated before TryLoadCountries replaces
            // it.
            AllCountries = new List<Country>();
            ListViewAddresses = new List<Address>();
            CountryChangedCommand = new BaseCommand(ExecuteCountryChangedCommand);
            AddressChangedCommand = new BaseCommand(ExecuteAddressChangedCommand);
            VerifyPostcodeCommand = new BaseCommand(async t => await TryVerifyPostcode());
            OpenExplanatoryModalCommand = new BaseCommand(f => OpenExplanatoryModal());
        }

        /// <summary>
        /// A null user returns at once, so the country list is not loaded either. Names and mobile
        /// number overwrite the current values only when the user's are non-empty, and the address
        /// is copied only when it exists and has a non-empty Id.
        /// </summary>
        public virtual async Task Init(User user)
        {
            if (user == null) return;
            _initUser = user;

            FirstName = string.IsNullOrEmpty(user.FirstName) ? FirstName : user.FirstName;
            LastName = string.IsNullOrEmpty(user.LastName) ? LastName : user.LastName;
            MobileNumber = string.IsNullOrEmpty(user.MobileNumber) ? MobileNumber : user.MobileNumber;

            if (user.Address != null && user.Address.Id != Guid.Empty)
            {
                var address = user.Address;
                AddressFirstLine = address.AddressLineOne;
                AddressSecondLine = address.AddressLineTwo;
                AddressThirdLine = address.AddressLineThree;
                TownOrCity = address.TownOrCity;
                County = address.CountyOrState;
                // Only a non-empty postcode goes through the formatter; a null or empty one is
                // kept as is.
                Postcode = string.IsNullOrEmpty(address.PostalCode)
                    ? address.PostalCode
                    : _postcodeFormatter.FormatUKPostcodeUsingWhitespace(address.PostalCode);
                // HasAddress is computed from the lines set just above, so the fields show only
                // when the stored address has content.
                ShowAddressFields = HasAddress;
                // Marks the stored postcode as already verified, so PostcodeVerified holds without
                // another lookup.
                VerifiedPostcode = Postcode;
                if (!string.IsNullOrWhiteSpace(address.CountryAlpha2Code))
                {
                    var countryResult = await _addressClientApi.GetCountryByAlpha2Code(address.CountryAlpha2Code);
                    // A failed lookup leaves the country unselected.
                    if (countryResult.Data.HasValue)
                    {
                        SelectedCountry = countryResult.Data.Value;
                    }
                }
            }

            // Runs after the country lookup above, so SelectedCountry is already set when
            // CheckIfPageValid runs at the end of the load.
            await TryLoadCountries();
        }

        #region Address_And_Country

        /// <summary>
        /// CountrySelectionInProgress stays true for the whole request. The result of
        /// NetworkConnectionAvailable is not used, and the form is revalidated whether or not the
        /// load worked.
        /// </summary>
        private async Task TryLoadCountries()
        {
            CountrySelectionInProgress = true;

            var countryListRetrievalResult = await _addressClientApi.GetListOfCountries();
            if (countryListRetrievalResult.Failed)
            {
                // A failed list load leaves AllCountries unchanged.
                await NetworkConnectionAvailable();
            }

            if (countryListRetrievalResult.Succeeded)
            {
                AllCountries = SortCountries(countryListRetrievalResult.Data.Value.CountriesList);
            }

            CountrySelectionInProgress = false;
            CheckIfPageValid();
        }

        /// <summary>
        /// OrderByDescending on a bool puts true first, so GB leads and the rest follow by name,
        /// e.g. France, GB, Albania becomes GB, Albania, France.
        /// </summary>
        private IEnumerable<Country> SortCountries(List<Country> countries)
        {
            return countries
                .OrderByDescending(c => c.Alpha2Code == "GB")
                .ThenBy(c => c.CountryName)
                .ToList();
        }

        /// <summary>
        /// Clears the selected address and hides the fields first, so no address from an earlier
        /// postcode survives a new check. Nothing more happens when the validation call fails or
        /// returns no value: the message and IsPostcodeValid keep their old values.
        /// </summary>
        private async Task TryVerifyPostcode()
        {
            IsVerifying = true;
            SelectedAddress = null;
            ShowAddressFields = false;

            try
            {
                var postcodeValidationResult = await _addressClientApi.ValidatePostalCode(Postcode);
                if (postcodeValidationResult.Succeeded && postcodeValidationResult.Data.HasValue)
                {
                    IsPostcodeValid = postcodeValidationResult.Data.Value;
                    if (IsPostcodeValid)
                    {
                        // The Postcode setter also trims and uppercases; VerifiedPostcode is
                        // copied after formatting so the two strings match exactly.
                        Postcode = _postcodeFormatter.FormatUKPostcodeUsingWhitespace(Postcode);
                        VerifiedPostcode = Postcode;
                        var addressListResult = await _addressClientApi.GetAddresses(Postcode);
                        if (addressListResult.Succeeded)
                        {
                            // The address result is unwrapped twice to reach the list.
                            _addressOptions = addressListResult.Data.Value.Value.AddressesList;
                            ListViewAddresses = _addressOptions;
                            // Subscribers are told only once the address list is available.
                            _validPostcode?.Invoke(this, EventArgs.Empty);
                        }
                        else
                        {
                            // Marking the postcode invalid hides the verify button, because
                            // VerifyButtonVisible needs IsPostcodeValid.
                            IsPostcodeValid = false;
                            ValidationFailedMessage = CommonResources.PostcodeValidationFailed;
                        }
                    }
                    else
                    {
                        // IsPostcodeValid is always false in this branch, so the test comes down
                        // to the network state: offline gives the general failure text, online
                        // gives the invalid-postcode text.
                        if (!IsPostcodeValid && !IsNetworkConnected)
                        {
                            ValidationFailedMessage = CommonResources.PostcodeValidationFailed;
                        }
                        else
                        {
                            ValidationFailedMessage = CommonResources.PostcodeValidationPostcodeInvalid;
                        }
                    }
                }
            }
            catch
            {
                // Any exception gives the general failure text and leaves IsPostcodeValid
                // unchanged.
                ValidationFailedMessage = CommonResources.PostcodeValidationFailed;
            }

            // Reached after every outcome because the catch takes all exceptions, so IsVerifying
            // is always cleared.
            CheckIfPageValid();
            IsVerifying = false;
        }

        /// <summary>
        /// Input that is not an ItemPickerCommand is ignored. Delete clears the country and any
        /// other change type selects the target. Reset runs even when the target is not a Country,
        /// so postcode and address are wiped on every accepted picker event.
        /// </summary>
        private async Task ExecuteCountryChangedCommand(object args)
        {
            if (!(args is ItemPickerCommand change))
                return;

            if (change.Target is Country c)
            {
                SelectedCountry = change.Type switch
                {
                    ChangeType.Delete => null,
                    ChangeType.Replace => c as Country,
                    _ => c as Country
                };
            }

            Reset();
            CheckIfPageValid();

            // Forcing country picker to still be visible until home screen loses focus
            await Task.Delay(20);
            CountrySelectionInProgress = false;
        }

        /// <summary>
        /// An Address target is selected, or cleared on Delete, and the fields are shown in both
        /// cases. A Cancel without an Address target empties the lines and shows them for manual
        /// entry; other inputs do nothing.
        /// </summary>
        private void ExecuteAddressChangedCommand(object args)
        {
            if (args is not ItemPickerCommand command)
                return;

            if (command.Target is Address chosen)
            {
                SelectedAddress = command.Type switch
                {
                    ChangeType.Delete => null,
                    ChangeType.Replace => chosen,
                    _ => chosen
                };
                ShowAddressFields = true;
            }
            else if (command.Type == ChangeType.Cancel)
            {
                // Chained assignment sets County first and AddressFirstLine last; each setter that
                // sees a change revalidates the page.
                AddressFirstLine =
                AddressSecondLine =
                AddressThirdLine =
                TownOrCity =
                County = string.Empty;

                ShowAddressFields = true;
                CheckIfPageValid();
            }
        }

        #endregion Address_And_Country

        #region Reset

        /// <summary>
        /// The setters below may recompute UserCanProceed through CheckIfPageValid, so its final
        /// value comes from the last of those calls, not from the false set first. The
        /// SelectedAddress setter skips its matching loop for null.
        /// </summary>
        public void Reset()
        {
            UserCanProceed = false;
            ShowAddressFields = false;
            SelectedAddress = null;
            AddressFirstLine =
            AddressSecondLine =
            AddressThirdLine =
            TownOrCity =
            County = string.Empty;
            // Postcode is cleared before VerifiedPostcode, so the check run by the Postcode setter
            // already sees no postcode present.
            VerifiedPostcode = Postcode = string.Empty;
        }

        #endregion Reset

        #region Validation

        /// <summary>
        /// Needs non-blank names, a valid phone number and a country. For GB it also needs either
        /// no postcode, or a verified postcode with the address fields shown. E.g. GB with "AB1
        /// 2CD" verified but no address picked gives false until the fields appear. The &amp;&amp;
        /// chain short-circuits, so IsValidPhoneNumber, and the MobileNumberError it sets, is
        /// skipped while a name is blank.
        /// </summary>
        protected virtual void CheckIfPageValid()
        {
            UserCanProceed =
                NamesValid &&
                IsValidPhoneNumber() &&
                CountrySelected &&
                (!HasSelectedGbCountry ||
                !PostcodePresent ||
                (PostcodeVerified &&
                 ShowAddressFields));
        }

        protected bool NamesValid => !string.IsNullOrWhiteSpace(FirstName) && !string.IsNullOrWhiteSpace(LastName);

        public bool CountrySelected => SelectedCountry != null;

        /// <summary>
        /// Compares only with the empty string, so a null Postcode counts as present.
        /// </summary>
        protected bool PostcodePresent => Postcode != string.Empty;

        /// <summary>
        /// Exact string match: editing "AB1 2CD" to "AB1 2CE" after verification makes this false
        /// until the new postcode is verified.
        /// </summary>
        protected bool PostcodeVerified => Postcode == VerifiedPostcode;

        #endregion Validation

        #region Mobile_number_validation

        /// <summary>
        /// Clears the error first, so a valid number removes an old message. Only
        /// UserMobileNumberInvalidError maps to a message; any other error returns false with no
        /// text shown.
        /// </summary>
        protected virtual bool IsValidPhoneNumber()
        {
            MobileNumberError = null;

            var validator = new UserValidator();
            var housesValidationResult = validator.ValidateMobileNumber(MobileNumber);
            if (!housesValidationResult.IsValid)
            {
                MobileNumberError = housesValidationResult.Error switch
                {
                    UserValidatorError.UserMobileNumberInvalidError =>
                        ValidatorResources.UserMobileNumberInvalidError,

                    _ => null
                };
            }

            return housesValidationResult.IsValid;
        }

        #endregion Mobile_number_validation

        #region Save

        /// <summary>
        /// Returns Nothing without network before IsBusy is set. Otherwise the result is Nothing
        /// whenever _savedUser is null, including after a failed or conflicting save.
        /// </summary>
        public async Task<Maybe<User>> SaveUser()
        {
            if (!await NetworkConnectionAvailable())
                return Maybe<User>.Nothing;

            Exception unexpected = null;

            IsBusy = true;

            // A new user takes the agreement times of the user given to Init (AboutMePageModel sets them).
            var user = new User { TermsOfUseAgreedToAt = _initUser?.TermsOfUseAgreedToAt, PrivacyPolicyUnderstoodAt = _initUser?.PrivacyPolicyUnderstoodAt };
            var alreadyExists = false;
            // When a remote user exists it is updated instead, so the agreement times from Init
            // are not copied and alreadyExists is set.
            if (_applicationState.HasUserId)
            {
                var existingUser = await _service.GetUserRemote(_applicationState.UserId);
                if (existingUser != null)
                {
                    user = existingUser;
                    alreadyExists = true;
                }
            }

            try
            {
                // A failure while reading the email is rethrown and caught by the general catch
                // below, which shows the error modal.
                CheckForEmailAddress(user);

                user.TermsAgreed = true;
                // Empty form names keep the user's existing names, but the mobile number is always
                // overwritten, even when empty.
                user.FirstName = string.IsNullOrEmpty(FirstName) ? user.FirstName : FirstName;
                user.LastName = string.IsNullOrEmpty(LastName) ? user.LastName : LastName;
                user.MobileNumber = MobileNumber;
                user.Culture = _cultureAccessor.GetCurrentCulture().Name;

                // An existing address is edited in place and keeps its Id; otherwise a new address
                // is built from the same form values.
                if (user.Address != null)
                {
                    user.Address.AddressLineOne = AddressFirstLine;
                    user.Address.AddressLineTwo = AddressSecondLine;
                    user.Address.AddressLineThree = AddressThirdLine;
                    user.Address.PostalCode = string.IsNullOrWhiteSpace(Postcode)
                        ? Postcode
                        : _postcodeFormatter.FormatUKPostcodeUsingWhitespace(Postcode);
                    user.Address.CountryAlpha2Code = SelectedCountry?.Alpha2Code;
                    user.Address.CountyOrState = County;
                    user.Address.TownOrCity = TownOrCity;
                }
                else
                {
                    user.Address = new AlviVel.Mobile.Models.Address
                    {
                        AddressLineOne = AddressFirstLine,
                        AddressLineTwo = AddressSecondLine,
                        AddressLineThree = AddressThirdLine,
                        PostalCode = string.IsNullOrWhiteSpace(Postcode) ? Postcode : _postcodeFormatter.FormatUKPostcodeUsingWhitespace(Postcode),
                        CountryAlpha2Code = SelectedCountry?.Alpha2Code,
                        CountyOrState = County,
                        TownOrCity = TownOrCity
                    };
                }

                // A null result skips local storage; the finally block still runs.
                _savedUser = await _service.SaveOrUpdateUser(user);

                if (_savedUser != null)
                {
                    await StoreUserAndRedirect(_savedUser);
                }
            }
            catch (Mobile.Utilities.Exceptions.AlviVelException ppex)
            {
                // Nasty hack to allow saving twice for the same user, without breaking the User Account screen.
                // The backend throws an error if you try to acceptTermsAndConditions twice.
                if (ppex.Code == Mobile.Utilities.Exceptions.AlviVelException.ExternalCode.UserTermsAndConditionsAgreementConflict)
                {
                    L.Log(LogEntry.Warn(this, LogData.Create(ppex,
                        $"User already exists when creating account for {user.Id} {user.Email} {user.FirstName} {user.LastName}")));
                    // Sending the flow to GetUserAndContinue lets the stored user be loaded and
                    // kept even though the save call threw.
                    alreadyExists = true;
                }
            }
            catch (Exception ex)
            {
                L.Log(LogEntry.Error(this, LogData.Create(ex)));
                unexpected = ex;
            }
            finally
            {
                // The error modal is shown only for unexpected exceptions. A AlviVelException
                // with any other code is swallowed with no message and no log.
                await ReportAndShowErrorPage(unexpected, Mobile.Utilities.Exceptions.AlviVelException.ExternalCode.UserSaveError);

                // Also true when an existing remote user was loaded, so after a successful update
                // the user is fetched again and stored a second time.
                if (alreadyExists)
                    await GetUserAndContinue(user.Id);
            }

            // Only cleared after the finally block, so IsBusy stays true while any error modal or
            // follow-up fetch runs.
            IsBusy = false;
            return _savedUser.ToMaybe();
        }

        /// <summary>
        /// Reads the user with GetUser, not GetUserRemote. A null result stores nothing; an
        /// exception is logged and shown with the retrieval error code.
        /// </summary>
        private async Task GetUserAndContinue(Guid userId)
        {
            IsBusy = true;

            Exception unexpected = null;
            try
            {
                var user = await _service.GetUser(userId);
                if (user != null)
                    await StoreUserAndRedirect(user);
            }
            catch (Exception ex)
            {
                L.Log(LogEntry.Error(this, LogData.Create(ex)));
                unexpected = ex;
            }
            finally
            {
                await ReportAndShowErrorPage(unexpected, Mobile.Utilities.Exceptions.AlviVelException.ExternalCode.UserRetrievalError);
            }

            IsBusy = false;
        }

        /// <summary>
        /// Writes the user to the local database, records its Id in application state, starts a
        /// breed fetch without awaiting it and clears IsBusy; no navigation is done here.
        /// </summary>
        private async Task StoreUserAndRedirect(User user)
        {
            await _database.UserRepository.InsertOrUpdateUser(user);
            _applicationState.UserId = user.Id;

            _breedFacade.Fetch();

            IsBusy = false;
        }

        /// <summary>
        /// Fills the email from application state only when the user has none; an exception from
        /// that read is logged with the user Id and rethrown.
        /// </summary>
        private void CheckForEmailAddress(User user)
        {
            if (!string.IsNullOrEmpty(user.Email)) return;

            try
            {
                user.Email = _applicationState.Email;
            }
            catch (Exception e)
            {
                L.LogError(e, $"The email address was not in user state {user.Id}");
                throw;
            }
        }

        /// <summary>
        /// Does nothing for null. Otherwise IsBusy is cleared and a short delay passes before the
        /// error modal is pushed.
        /// </summary>
        private async Task ReportAndShowErrorPage(Exception unexpected, Mobile.Utilities.Exceptions.AlviVelException.ExternalCode extCode)
        {
            if (unexpected != null)
            {
                IsBusy = false;
                await Task.Delay(333);
                await _modalService.PushErrorModal(unexpected, extCode, true);
            }
        }

        #endregion Save

        private async Task OpenExplanatoryModal()
        {
            await _modalService.Push<WhyAddDetailsModalPageModel>();
        }

        #region Fields

        public string ValidationFailedMessage
        {
            get => GetField<string>();
            set => SetField(value);
        }

        /// <summary>
        /// Name and number setters trim input; SetField reports a change only for a new value, so
        /// the page is revalidated only on real edits.
        /// </summary>
        public string FirstName
        {
            get => GetField<string>();
            set { if (SetField(value?.Trim())) CheckIfPageValid(); }
        }

        public string LastName
        {
            get => GetField<string>();
            set { if (SetField(value?.Trim())) CheckIfPageValid(); }
        }

        public string MobileNumber
        {
            get => GetField<string>();
            set { if (SetField(value?.Trim())) CheckIfPageValid(); }
        }

        public string MobileNumberError
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public string Postcode
        {
            get => GetField<string>();
            set
            {
                // Trims and uppercases, e.g. " ab1 2cd " becomes "AB1 2CD", and also notifies
                // HasPostCode and VerifiedPostcode. The fields are hidden when both postcode and
                // address are empty, and any assignment sets IsPostcodeValid back to true so the
                // verify button returns after a failed check.
                if (SetField(value?.Trim().ToUpper(), () => Postcode, () => HasPostCode, () => VerifiedPostcode))
                {
                    CheckIfPageValid();
                }
                if (!HasPostCode && !HasAddress)
                    ShowAddressFields = false;
                if (!IsPostcodeValid)
                    IsPostcodeValid = true;
            }
        }

        public string AddressFirstLine
        {
            get => GetField<string>();
            // Each address-line setter also notifies HasAddress, which depends on all five fields.
            set { if (SetField(value, () => AddressFirstLine, () => HasAddress)) CheckIfPageValid(); }
        }

        public string AddressSecondLine
        {
            get => GetField<string>();
            set { if (SetField(value, () => AddressSecondLine, () => HasAddress)) CheckIfPageValid(); }
        }

        public string AddressThirdLine
        {
            get => GetField<string>();
            set { if (SetField(value, () => AddressThirdLine, () => HasAddress)) CheckIfPageValid(); }
        }

        public string TownOrCity
        {
            get => GetField<string>();
            set { if (SetField(value, () => TownOrCity, () => HasAddress)) CheckIfPageValid(); }
        }

        public string County
        {
            get => GetField<string>();
            set { if (SetField(value, () => County, () => HasAddress)) CheckIfPageValid(); }
        }

        public bool UserCanProceed
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public bool ShowAddressFields
        {
            get => GetField<bool>();
            // Also notifies PostcodeReturnType, which switches with this flag.
            set => SetField(value, () => ShowAddressFields, () => PostcodeReturnType);
        }

        public bool CountrySelectionInProgress
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public bool IsPostcodeValid
        {
            get => GetField<bool>();
            // IsPostcodeValid and IsVerifying both notify VerifyButtonVisible, which depends on
            // both.
            set => SetField(value, () => IsPostcodeValid, () => VerifyButtonVisible);
        }

        public bool IsVerifying
        {
            get => GetField<bool>();
            set => SetField(value, () => IsVerifying, () => VerifyButtonVisible);
        }

        public IEnumerable<Address> ListViewAddresses
        {
            get => GetField<IEnumerable<Address>>();
            set => SetField(value);
        }

        public Address SelectedAddress
        {
            get => GetField<Address>();
            set
            {
                // For a non-null value, each option whose first line equals the value's copies the
                // selected address, not the option, into the form and shows the fields. With
                // options "1 High St" and "2 High St", picking the second fills its lines once.
                // The form is copied even when SetField saw no change.
                var changed = SetField(value, () => SelectedAddress, () => ShowAddressFields);
                if (value != null)
                {
                    foreach (var option in _addressOptions)
                    {
                        if (option.AddressLineOne == value.AddressLineOne)
                        {
                            AddressFirstLine = SelectedAddress.AddressLineOne;
                            AddressSecondLine = SelectedAddress.AddressLineTwo;
                            AddressThirdLine = SelectedAddress.AddressLineThree;
                            TownOrCity = SelectedAddress.TownOrCity;
                            County = SelectedAddress.CountyOrState;
                            ShowAddressFields = true;
                        }
                    }
                }
                if (changed) CheckIfPageValid();
            }
        }

        /// <summary>
        /// Private, but changes are pushed to the bound CountryOptions list.
        /// </summary>
        private IEnumerable<Country> AllCountries
        {
            get => GetField<IEnumerable<Country>>();
            set => SetField(value, () => AllCountries,
                () => CountryOptions);
        }

        /// <summary>
        /// Leaves out the selected country by Alpha2Code, e.g. with GB selected the list has every
        /// country but GB.
        /// </summary>
        public IEnumerable<Country> CountryOptions => SelectedCountry == null
            ? AllCountries
            : AllCountries.Where(countries => countries.Alpha2Code != SelectedCountry.Alpha2Code);

        public Country SelectedCountry
        {
            get => GetField<Country>();
            // Also notifies CountryOptions and HasSelectedGbCountry, both derived from the
            // selection.
            set => SetField(value, () => SelectedCountry,
                () => CountryOptions, () => HasSelectedGbCountry);
        }

        /// <summary>
        /// Add ignores a handler whose method is already subscribed, even on another target. Remove
        /// takes out the first delegate with the same method, which may belong to a different
        /// target.
        /// </summary>
        public event EventHandler ValidPostcode
        {
            add
            {
                if (_validPostcode == null ||
                    !_validPostcode.GetInvocationList()
                        .Select(d => d.Method).Contains(value.Method))
                    // we have received a new handler
                    _validPostcode += value;
            }
            remove
            {
                var existingHandler = _validPostcode?.GetInvocationList()
                    .FirstOrDefault(d => d.Method == value.Method);
                if (existingHandler != null)
                    _validPostcode -= (EventHandler)existingHandler;
            }
        }

        public string PostcodeEntryText { get; set; }
        public string MobileNumberEntryText { get; set; }
        /// <summary>
        /// Set by Init and by a successful verification, cleared by Reset; a plain property with no
        /// change notification.
        /// </summary>
        protected string VerifiedPostcode { get; set; }

        #endregion Fields

        #region Json

        /// <summary>
        /// The verify button shows only for a postcode not yet found invalid and while no check is
        /// running.
        /// </summary>
        public bool VerifyButtonVisible => IsPostcodeValid && !IsVerifying;

        /// <summary>
        /// False when no country is selected.
        /// </summary>
        public bool HasSelectedGbCountry => SelectedCountry?.Alpha2Code == "GB" && SelectedCountry != null;

        public bool HasPostCode => !string.IsNullOrEmpty(Postcode);

        /// <summary>
        /// True when any of the five fields is non-empty, e.g. only County "Kent" is enough.
        /// </summary>
        public bool HasAddress => !(string.IsNullOrEmpty(AddressFirstLine) &&
                                 string.IsNullOrEmpty(AddressSecondLine) &&
                                 string.IsNullOrEmpty(AddressThirdLine) &&
                                 string.IsNullOrEmpty(TownOrCity)) ||
                               !string.IsNullOrEmpty(County);

        /// <summary>
        /// The postcode entry's return key moves on when the address fields are visible and
        /// finishes otherwise.
        /// </summary>
        public ReturnType PostcodeReturnType => ShowAddressFields ? ReturnType.Next : ReturnType.Done;

        public ICommand CountryChangedCommand { get; }

        public ICommand VerifyPostcodeCommand { get; }

        public ICommand AddressChangedCommand { get; }

        public ICommand OpenExplanatoryModalCommand { get; }

        #endregion Json
    }

    /// <summary>
    /// Adds only the prompt texts that mark the mobile number and postcode as optional.
    /// </summary>
    public class UserAccountPersonalDetailsViewModel : PersonalDetailsViewModel
    {
        public UserAccountPersonalDetailsViewModel
        (
            IBreedFacade breedFacade,
            IAlviVelDatabase database,
            IAlviVelApiService service,
            IModalService modalService,
            ICultureAccessor cultureAccessor,
            IApplicationState applicationState,
            IAddressClientApi addressClientApi,
            IPostcodeFormatter postcodeFormatter
        ) : base(breedFacade, database, service, modalService, cultureAccessor, applicationState, addressClientApi, postcodeFormatter)
        {
            MobileNumberEntryText = OnboardingResources.AboutMePageMobileNumberOptional;
            PostcodeEntryText = CommonResources.AddressBoxPostalCodeOptional;
        }
    }
}
