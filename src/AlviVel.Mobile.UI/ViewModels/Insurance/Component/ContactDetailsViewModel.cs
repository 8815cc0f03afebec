/*
 * Drives the contact-details step of the insurance buy journey. It loads the user and the dog's
 * registered address, passes the user to the embedded personal-details form, and compares the
 * dog's postcode with the postcode entered in that form. When they differ, the page becomes a
 * postcode alert with the navigation buttons hidden, and the correct-postcode command switches it
 * back. Moving on saves the user, repeats the postcode check and requires rating factors before
 * advancing; all shared state goes through the insurance component service.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Support;
using AlviVel.Maybe;
using AlviVel.Mobile.Connections.API.Address;
using AlviVel.Mobile.Interfaces.Connections.API;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Insurance;
using AlviVel.Mobile.UI.ViewModels.UserAccount;
using AlviVel.Mobile.UI.Views.Library.Pages;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.ViewModels.Insurance.Component
{
    public class ContactDetailsViewModel : InsuranceComponentContentBaseViewModel, IContactDetailsViewModel, IShowNextInsurancePage
    {
        private readonly IAlviVelApiService _alviVelApiService;
        private readonly IApplicationState _applicationState;
        private readonly IAddressClientApi _addressClientApi;
        private readonly IPostcodeFormatter _postcodeFormatter;

        /// <summary>
        /// Read from the personal-details form on every access, so it reflects what the form
        /// currently holds.
        /// </summary>
        public string EntryUserPostcode => PersonalDetailsViewModel.Postcode;

        public bool IsPostcodeAlertVisible
        {
            get => GetField<bool>();
            set => SetField<bool>(value);
        }

        public string UserPostcodeDisplayString
        {
            get => GetField<string>();
            set => SetField<string>(value);
        }

        public string DogsPostcodeDisplayString
        {
            get => GetField<string>();
            set => SetField<string>(value);
        }

        public string DogPostcode
        {
            get => GetField<string>();
            set => SetField<string>(value);
        }

        public string PostcodeAlertSubTitle
        {
            get => GetField<string>();
            set => SetField<string>(value);
        }

        public ICommand CorrectMyPostCodeCommand { get; }

        public IInsurancePersonalDetailsViewModel PersonalDetailsViewModel { get; }

        public ContactDetailsViewModel(
            IAlviVelApiService alviVelApiService,
            IApplicationState applicationState,
            IAddressClientApi addressClientApi,
            IPostcodeFormatter postcodeFormatter,
            IInsurancePersonalDetailsViewModel personalDetailsViewModel)
        {
            _alviVelApiService = alviVelApiService;
            _applicationState = applicationState;
            _addressClientApi = addressClientApi;
            _postcodeFormatter = postcodeFormatter;

            PersonalDetailsViewModel = personalDetailsViewModel;

            // The command only switches the page from the postcode alert back to the editable
            // form; it changes neither postcode.
            CorrectMyPostCodeCommand = new BaseCommand(async t => await SetContactDetailsView());
        }

        protected override async Task Init()
        {
            IsPostcodeAlertVisible = false;
            PageTitle = InsuranceResources.ContactDetailsTitle;

            var user = await _alviVelApiService.GetUserRemote(_applicationState.UserId);
            // A user with no address gets an empty address object, so UserAddress is not left null
            // by this step.
            UserAddress = user.Address ?? new Models.Address();

            var addressResult = await _addressClientApi.GetAddressById(Dog.AddressId.Value);

            if (addressResult.Data.HasValue)
            {
                DogAddress = addressResult.Data.Value;
                // Blank or whitespace postcodes are kept unchanged rather than passed to the
                // formatter; other postcodes are normalised with the formatter's whitespace rule
                // before being compared.
                DogPostcode = string.IsNullOrWhiteSpace(DogAddress.PostalCode)
                    ? DogAddress.PostalCode
                    : _postcodeFormatter.FormatUKPostcodeUsingWhitespace(DogAddress.PostalCode);
            }

            // The form must be initialised before the comparison below, because EntryUserPostcode
            // is read from it.
            await PersonalDetailsViewModel.Init(user, this);

            // The alert shows only when both postcodes are present and differ as exact strings; if
            // either is empty, the page stays on the form.
            if (!string.IsNullOrEmpty(DogPostcode) &&
                !string.IsNullOrEmpty(EntryUserPostcode) &&
                DogPostcode != EntryUserPostcode)
            {
                await TriggerPostcodeAlert();
            }
        }

        private async Task SetContactDetailsView()
        {
            ComponentState = ComponentState.Loading;
            IsPostcodeAlertVisible = false;
            IsPrimaryButtonVisible = true;
            IsSecondaryButtonVisible = true;

            PageTitle = InsuranceResources.ContactDetailsTitle;

            // The loading state is held for the configured minimum time before the page completes.
            await Task.Delay(Sdk.Configuration.TimingConfiguration.Loading.MinimumLoadStateVisibility);

            ComponentState = ComponentState.Complete;
            IsBusy = false;
            IsValid = PersonalDetailsViewModel.UserCanProceed;
        }

        private async Task TriggerPostcodeAlert()
        {
            ComponentState = ComponentState.Loading;

            IsPostcodeAlertVisible = true;
            // Both navigation buttons stay hidden while the alert is shown; SetContactDetailsView
            // makes them visible again.
            IsPrimaryButtonVisible = false;
            IsSecondaryButtonVisible = false;

            PageTitle = InsuranceResources.PostCodeAlertTitle;
            PostcodeAlertSubTitle = InsuranceResources.PostCodeAlertSubTitle;
            // Postcodes are uppercased inside a bold span after the resource label, so an entered
            // "ab1 2cd" is shown as AB1 2CD.
            UserPostcodeDisplayString = $"<content>{InsuranceResources.PostcodeWarningUserPostcode}  <span style='bold'>{EntryUserPostcode.ToUpper()}</span></content>";
            DogsPostcodeDisplayString = $"<content>{InsuranceResources.PostcodeWarningDogsPostcode}  <span style='bold'>{DogPostcode.ToUpper()}</span></content>";

            await Task.Delay(Sdk.Configuration.TimingConfiguration.Loading.MinimumLoadStateVisibility);

            ComponentState = ComponentState.Complete;
        }

        public async Task ShowNextPage(IInsuranceComponentService insuranceComponentService)
        {
            // Saving the user comes first; a Nothing result switches to the offline view and
            // nothing else changes.
            var user = await PersonalDetailsViewModel.SaveUser();

            if (user.IsNothing())
            {
                PageModel?.SetUpOfflineViewWithAdditionalLoading();
                return;
            }

            UserAddress = user.Value.Address;

            // Unlike Init, this check needs only the dog's postcode to be present, so a non-empty
            // dog postcode with an empty entered postcode also raises the alert.
            if (!string.IsNullOrEmpty(DogPostcode) && DogPostcode != PersonalDetailsViewModel.Postcode)
            {
                await TriggerPostcodeAlert();
            }
            else if (DisplayableRatingFactors == null)
            {
                // Without rating factors the journey does not advance; the problem is logged with
                // the dog's id and the page is marked failed.
                L.Log(Common.Logging.LogEntry.Error(this, Common.Logging.LogData.Create("DisplayableRatingFactors had no value.", Dog.Id)));

                ComponentState = ComponentState.Failed;
            }
            else
            {
                await insuranceComponentService.ShowNextPageFromBase();
            }
        }

        protected override async Task Cancel()
        {
            // The flag is set before the base cancellation runs, so the parent quote view already
            // sees the quote as cancelled.
            Parent.CancelQuote = true;

            await base.Cancel();
        }
    }
}
