/*
 * Lets a user choose a dog's home country and, for Great Britain, a verified postcode, then saves
 * them as an address record linked to the dog. Init loads the dog's existing address (Edit) or
 * prefills from the owner's address (Onboarding), then loads the country list. Country picks go
 * through CountryChangedCommand and postcode checks through VerifyPostcodeCommand; each ends in
 * UpdatePageValidity, which sets IsValid. The address is written by SaveOrUpdateDogAddress: on a
 * successful verify in Onboarding, in Primary in Edit, and again from MergeChanges. DogAddress,
 * DogCountry and SelectedCountry are the state these steps share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Support;
using AlviVel.Maybe;
using AlviVel.Mobile.Connections.API.Address;
using AlviVel.Mobile.Interfaces.Connections.API;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Insurance;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Mobile.UI.Views.Library.Pages;
using AlviVel.Mobile.UI.Views.Shared;
using AlviVel.Xamvvm.Core;
using Address = AlviVel.Common.Legacy.DTO.Address;
using User = AlviVel.Mobile.Models.User;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals
{
    public class HomeLocationComponentViewModel :
        ProfileComponentContentBaseViewModel,
        IMergeProfileChanges,
        INotifyProfileChanges,
        IInsuranceRatingFactorModal
    {
        private readonly IMessenger _messenger;
        private readonly IAlviVelApiService _service;
        private readonly IApplicationState _appState;
        private readonly IConnectivity _connectivity;
        private readonly IAddressClientApi _addressClientApi;
        private readonly IPostcodeFormatter _postcodeFormatter;

        public HomeLocationComponentViewModel(IMessenger messenger, IAlviVelApiService service, IApplicationState appState,
            IConnectivity connectivity, IAddressClientApi addressClientApi, IPostcodeFormatter postcodeFormatter)
        {
            _messenger          = messenger;
            _service            = service;
            _appState           = appState;
            _connectivity       = connectivity;
            _addressClientApi   = addressClientApi;
            _postcodeFormatter  = postcodeFormatter;

            // Starts as an empty list so CountryOptions and the picker have something to enumerate
            // before TryLoadCountries finishes or if it fails.
            AllCountries        = new List<Country>();

            CountryChangedCommand = new BaseCommand(ExecuteCountryChangedCommand);
            VerifyPostcodeCommand = new BaseCommand(async t => await TryVerifyPostcode());

            // Only this subscription exists; OnDisappearing removes it.
            _messenger.Subscribe<ReconnectedMessage>(this, HandleConnectivityMessage);
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
            // The keyboard opens only when Great Britain is selected and the component state is
            // Complete.
            ShowKeyboard = HasSelectedGBCountry && PageModel.ComponentState == ComponentState.Complete;
        }

        public override void OnDisappearing()
        {
            base.OnDisappearing();
            ShowKeyboard = false;
            _messenger.Unsubscribe<ReconnectedMessage>(this);
        }

        private void HandleConnectivityMessage(object sender, ReconnectedMessage message)
        {
            ShowKeyboard = HasSelectedGBCountry;
        }

        protected override async Task Init()
        {
            await base.Init();
            // Only Edit and Onboarding are handled; any other mode skips straight to loading
            // countries and titles.
            switch (Mode)
            {
                case ProfileComponentMode.Edit:
                    // The dog's stored address is loaded only when PageModel reports no restored
                    // connection.
                    if (!PageModel.HasRestoredConnection)
                        await CheckForExistingDogAddress();
                    break;
                case ProfileComponentMode.Onboarding:
                    UpdatePageValidity();
                    // The owner's address is used as a starting point only when the dog has no
                    // address id yet; UpdateSelectedAddress then shows whichever DogAddress was
                    // found.
                    if (Dog.AddressId is null || Dog.AddressId == Guid.Empty)
                        await TryGetUsersAddress();
                    await UpdateSelectedAddress();
                    break;
            }

            await TryLoadCountries();
            PageTitle = DogsResources.DogProfileModalHomeLocationTitle;
            HomeLocationSubTitle = string.Format(Dog.IsFemale ? DogsResources.DogProfileModalHomeLocationSubTitleFemale : DogsResources.DogProfileModalHomeLocationSubTitleMale, Dog.Name);
            HomeLocationCountryLabel = string.Format(DogsResources.DogProfileModalHomeLocationCountryLabel, Dog.Name);
        }

        private async Task TryGetUsersAddress()
        {
            // A fresh Address is assigned first, so DogAddress is non-null even if the user lookup
            // returns nothing.
            DogAddress = new Address();

            User user = await _service.GetUserRemote(_appState.UserId);

            // With no user or no user address, the blank Address stays in place and Dog is not
            // changed.
            if (user is not null && user.Address is not null)
            {
                DogAddress.PostalCode = user.Address.PostalCode;
                DogAddress.CountryAlpha2Code = user.Address.CountryAlpha2Code;
                // The dog is pointed at this local Address's Id and marked dirty, though nothing
                // is saved through the address API here.
                Dog.AddressId = DogAddress.Id;
                Dog.IsDirty = true;
            }
        }

        private void UpdatePageValidity()
        {
            // GB with a postcode passes only when that exact postcode was verified and is still
            // valid; any other country passes once it is selected. Example: GB with "SW1A 1AA"
            // typed but VerifiedPostcode still empty gives false.
            var homeLocation    = SelectedCountry is not null && (!(HasSelectedGBCountry && HasPostcode) || Postcode == VerifiedPostcode && IsPostcodeValid);
            var countryChanged  = SelectedCountry?.Alpha2Code != DogAddress?.CountryAlpha2Code;
            var homeChanged     = Postcode != DogAddress?.PostalCode;

            // The conditional applies to (PageModel not null and Edit), so Edit also needs a
            // change against the stored address, while other modes only need homeLocation.
            IsValid = PageModel is not null && Mode == ProfileComponentMode.Edit ? (homeLocation && (countryChanged || homeChanged)) : homeLocation;
        }

        private async Task TryVerifyPostcode()
        {
            IsVerifying     = true;
            VerifySuccessful = false;

            try
            {
                var postcodeValidationResult = await _addressClientApi.ValidatePostalCode(Postcode);

                // A failed call marks the postcode invalid, which hides the verify button until
                // the postcode is edited again.
                if (postcodeValidationResult.Failed)
                {
                    ValidationFailedMessage = CommonResources.PostcodeValidationFailed;
                    IsPostcodeValid         = false;
                    VerifySuccessful        = false;
                }
                else
                {
                    IsPostcodeValid = postcodeValidationResult.Data.Value;
                    if (IsPostcodeValid)
                    {
                        // regardless of whether they insert the postcode with or without spaces, it is saved and persisted into API with whitespace format
                        Postcode    = _postcodeFormatter.FormatUKPostcodeUsingWhitespace(Postcode);
                        // Recorded after formatting so the equality check in UpdatePageValidity
                        // compares against the stored form.
                        VerifiedPostcode = Postcode;
                        // if we don't save the data on MY DOG HOME LOCATION FOR EACH DOG page, the dogs address will not be updated
                        if (Mode == ProfileComponentMode.Onboarding)
                            await SaveOrUpdateDogAddress();
                        VerifySuccessful = true;
                    }
                    else
                    {
                        ValidationFailedMessage = CommonResources.PostcodeValidationPostcodeInvalid;
                    }
                }
            }
            catch
            {
                // An exception leaves IsPostcodeValid as it was and only shows the generic failure
                // text.
                ValidationFailedMessage = CommonResources.PostcodeValidationFailed;
            }

            // Runs on every path, including the catch, so IsValid and IsVerifying are always
            // refreshed after an attempt.
            UpdatePageValidity();
            IsVerifying = false;
        }

        private async Task TryLoadCountries()
        {
            // Raised while the list loads and cleared afterwards, whether or not the call
            // succeeded.
            CountrySelectionInProgress = true;

            var countryListRetrievalResult = await _addressClientApi.GetListOfCountries();

            if (countryListRetrievalResult.Succeeded)
            {
                AllCountries = SortCountries(countryListRetrievalResult.Data.Value.CountriesList);
                // On failure AllCountries stays empty.
            }

            CountrySelectionInProgress = false;
        }

        private async Task CheckForExistingDogAddress()
        {
            if (Dog.AddressId is not null && Dog.AddressId != Guid.Empty)
            {
                var addressResult   = await _addressClientApi.GetAddressById(Dog.AddressId.Value);

                // If no address comes back, DogAddress keeps whatever it held before.
                if (addressResult.Data.HasValue)
                {
                    DogAddress = addressResult.Data.Value;
                }
            }

            await UpdateSelectedAddress();
        }

        private async Task UpdateSelectedAddress()
        {
            // Without a country code there is nothing to show, so selection and postcode stay as
            // they are.
            if (DogAddress?.CountryAlpha2Code == null)
                return;
            
            var countryResult = await _addressClientApi.GetCountryByAlpha2Code(DogAddress.CountryAlpha2Code);
            if (countryResult.Data.HasValue)
            {
                DogCountry = countryResult.Data.Value;
                if (DogCountry != null)
                {
                    SelectedCountry = DogCountry;
                    // A postcode is only shown for Great Britain. It is marked valid because it
                    // came from the saved address, and the Postcode setter runs first.
                    if (SelectedCountry != null && HasSelectedGBCountry)
                    {
                        Postcode = DogAddress.PostalCode;
                        IsPostcodeValid = true;
                    }
                }
            }
        }

        private IEnumerable<Country> SortCountries(List<Country> countries)
        {
            // OrderByDescending on a bool puts true first, so GB leads and the rest follow by
            // name. Example: France, GB, Austria gives GB, Austria, France.
            return countries.OrderByDescending(c => c.Alpha2Code == "GB").ThenBy(c => c.CountryName).ToList();
        }

        protected override async Task Primary()
        {
            // When offline, nothing is saved and base.Primary is skipped; only the offline view is
            // shown.
            if (!_connectivity.IsConnected)
            {
                PageModel?.SetUpOfflineView();
                return;
            }

            // Onboarding saves during postcode verification or MergeChanges instead, so only Edit
            // saves here.
            if (Mode == ProfileComponentMode.Edit)
            {
                await SaveOrUpdateDogAddress();
            }

            await base.Primary();
        }

        private async Task ExecuteCountryChangedCommand(object args)
        {
            // Arguments that are not an ItemPickerCommand are ignored without touching state.
            if (args is not ItemPickerCommand change)
                return;
            
            var target = change.Target;
            if (target is Country newCountry)
            {
                // Delete clears the selection, Cancel keeps it, and Replace or any other change
                // type selects the picked country.
                SelectedCountry = change.Type switch 
                {
                    ChangeType.Delete => null,
                    ChangeType.Replace => newCountry,
                    ChangeType.Cancel => SelectedCountry,
                    _ => newCountry
                };

                if (change.Type != ChangeType.Cancel)
                {
                    // Any real change clears the postcode and its verification, because a postcode
                    // belongs to the previously chosen country.
                    ResetPostcodeValidation();
                    OnPropertyChanged(nameof(HasPostcode));
                }
            }

            // After a Delete, DogCountry keeps the last chosen country, because only a non-null
            // selection is copied across.
            if (SelectedCountry != null)
            {
                DogCountry = SelectedCountry;
            }

            UpdatePageValidity();

            // Waits 20 ms before clearing CountrySelectionInProgress.
            await Task.Delay(20);
            CountrySelectionInProgress = false;
        }

        public async Task SaveOrUpdateDogAddress()
        {
            // A missing address or an empty Id means nothing exists remotely yet, so a new one is
            // created; otherwise the existing record is updated in place.
            if (DogAddress == null || DogAddress.Id == Guid.Empty)
            {
                var newAddressResult = await _addressClientApi.CreateAddress(new Address
                {
                    PostalCode = string.IsNullOrWhiteSpace(Postcode) ? Postcode : _postcodeFormatter.FormatUKPostcodeUsingWhitespace(Postcode),
                    CountryAlpha2Code = DogCountry.Alpha2Code
                });

                // If creation returns no data, a blank Address replaces DogAddress, and its Id is
                // what the dog is linked to below.
                DogAddress = newAddressResult.Data.HasValue ? newAddressResult.Data.Value : new Address();
            }
            else
            {
                DogAddress.PostalCode = string.IsNullOrWhiteSpace(Postcode) ? Postcode : _postcodeFormatter.FormatUKPostcodeUsingWhitespace(Postcode);
                DogAddress.CountryAlpha2Code = DogCountry.Alpha2Code;

                var updatedAddressResult = await _addressClientApi.UpdateAddress(DogAddress);
                // If the update returns no data, the locally edited DogAddress is kept.
                DogAddress = updatedAddressResult.Data.HasValue ? updatedAddressResult.Data.Value : DogAddress;
            }

            Dog.AddressId = DogAddress.Id;
            Dog.IsDirty = true;
        }

        private void ResetPostcodeValidation()
        {
            IsPostcodeValid = false;
            // The chain runs right to left. Postcode's setter sets IsPostcodeValid back to true
            // right after the line above, and it recomputes validity while VerifiedPostcode still
            // holds its old value.
            VerifiedPostcode = Postcode = ValidationFailedMessage = string.Empty;
        }

        public override void Reset()
        {
            base.Reset();
            SelectedCountry         = null;
            DogAddress              = new Address();
            VerifiedPostcode        = Postcode = string.Empty;
        }

        public Task Notify(IProfileComponentService profileComponentService)
        {
            // Sends the service's dog with the current DogAddress and completes synchronously.
            _messenger.Send<DogHomeLocationMessage>(new DogHomeLocationMessage(profileComponentService.Dog, DogAddress, DogHomeLocationMessage.Status.Updated));
            return Task.CompletedTask;
        }

        public async Task MergeChanges(IProfileComponentService profileComponentService)
        {
            // With no postcode (a non-GB country, for example), the address is saved
            // unconditionally, since verification never ran to save it.
            if (!HasPostcode)
            {
                await SaveOrUpdateDogAddress();
                if (profileComponentService.MaybeParent.HasValue)
                    profileComponentService.Dog.IsDirty = true;
            }
            
            // A second save and a parent update happen only when the service's dog is not yet
            // linked to DogAddress.
            if (!profileComponentService.Dog.AddressId.HasValue
                       || profileComponentService.Dog.AddressId.Value != DogAddress.Id)
            {
                await SaveOrUpdateDogAddress();
                await profileComponentService.MaybeParent
                    .Do(model => model.Update(profileComponentService.Dog));
                profileComponentService.Dog.AddressId = DogAddress.Id;
                profileComponentService.Dog.IsDirty = true;
            }
        }

        public Address DogAddress { get; set; }
        public Country DogCountry { get; set; }
        public IEnumerable<Country> AllCountries
        {
            get => GetField<IEnumerable<Country>>();
            // Setting the list also raises CountryOptions, which is derived from it.
            set => SetField(value, () => AllCountries, () => CountryOptions);
        }

        /// <summary>
        /// The selected country is left out of the options, so the picker offers only other
        /// countries.
        /// </summary>
        public IEnumerable<Country> CountryOptions => SelectedCountry is null
            ? AllCountries
            : AllCountries.Where(countries => countries.Alpha2Code != SelectedCountry.Alpha2Code);

        public Country SelectedCountry
        {
            get => GetField<Country>();
            // Also raises CountryOptions and HasSelectedGBCountry, which depend on the selection.
            set => SetField(value, () => SelectedCountry, () => CountryOptions, () => HasSelectedGBCountry);
        }

        public string Postcode
        {
            get => GetField<string>();
            set
            {
                // Input is trimmed and upper-cased, so " sw1a 1aa " is stored as "SW1A 1AA". Null
                // stays null, and HasPostcode is refreshed.
                SetField(value?.Trim().ToUpper(), () => Postcode, () => HasPostcode);
                UpdatePageValidity();
                VerifySuccessful = false;

                // Any edit marks the postcode valid again and clears VerifySuccessful, so the
                // verify button reappears for the new text.
                if (!IsPostcodeValid)
                {
                    IsPostcodeValid = true;
                }
            }
        }
        /// <summary>
        /// Holds the last postcode the API accepted, in formatted form, for the check in
        /// UpdatePageValidity.
        /// </summary>
        private string VerifiedPostcode { get; set; }
        public bool HasPostcode => !String.IsNullOrEmpty(Postcode);
        public bool IsPostcodeValid
        {
            get => GetField<bool>();
            set => SetField(value, () => IsPostcodeValid, () => VerifyButtonVisible);
        }
        public bool IsVerifying
        {
            get => GetField<bool>();
            set => SetField(value, () => IsVerifying, () => VerifyButtonVisible);
        }
        public bool VerifySuccessful
        {
            get => GetField<bool>();
            set => SetField(value, () => VerifySuccessful, () => VerifyButtonVisible);
        }
        /// <summary>
        /// The button shows only for a postcode not yet rejected, while no check is running, and
        /// before a successful check.
        /// </summary>
        public bool VerifyButtonVisible => IsPostcodeValid && !IsVerifying && !VerifySuccessful;
        public string HomeLocationSubTitle
        {
            get => GetField<string>();
            set => SetField(value);
        }
        public string HomeLocationCountryLabel
        {
            get => GetField<string>();
            set => SetField(value);
        }
        /// <summary>
        /// Compares against the exact code "GB", which is also the code SortCountries moves to the
        /// top.
        /// </summary>
        public bool HasSelectedGBCountry => SelectedCountry?.Alpha2Code == "GB";
        public bool CountrySelectionInProgress
        {
            get => GetField<bool>();
            set => SetField(value);
        }
        public string ValidationFailedMessage
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public ICommand CountryChangedCommand { get; set; }
        public ICommand VerifyPostcodeCommand { get; set; }
    }
}
