/*
 * Shows a user's name, mobile number and postal address on the account screen, and opens a details
 * page when selected. While PanelLoading is true, UpdateForUser copies fields from the user into
 * bindable properties, formatting the postcode and resolving the country code through the address
 * API. Each address property raises change notification for its matching Has flag, so the view can
 * hide blank lines. The selection command builds the details page model with this panel and the
 * parent page model, then pushes the page onto the parent's navigation stack.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Locking;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Mobile.Connections.API.Address;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.UI.PageModels.UserAccount;
using AlviVel.Mobile.UI.Pages.UserAccount;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;
using User = AlviVel.Mobile.Models.User;

namespace AlviVel.Mobile.UI.ViewModels.UserAccount.Panels
{
    public class UserDetailsPanelViewModel : UserPanelViewModel, IUserDetailsPanelViewModel
    {
        private readonly IConnectivity _connectivity;
        private readonly IAddressClientApi _addressClientApi;
        private readonly IPostcodeFormatter _postcodeFormatter;
        private readonly IPersonalDetailsViewModel _personalDetailsViewModel;

        /// <summary>
        /// Last user passed to UpdateForUser; SelectUserDetails does nothing while it is null.
        /// </summary>
        private User _user;

        public ICommand SelectDetailsCommand { get; }

        public string NameSurname
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public string MobileNumber
        {
            get => GetField<string>();
            set => SetField(value, () => MobileNumber, () => HasMobileNumber);
        }

        public string AddressFirstLine
        {
            get => GetField<string>();
            set => SetField(value, () => AddressFirstLine, () => HasAddressFirstLine);
        }

        public string AddressSecondLine
        {
            get => GetField<string>();
            set => SetField(value, () => AddressSecondLine, () => HasAddressSecondLine);
        }

        public string AddressThirdLine
        {
            get => GetField<string>();
            set => SetField(value, () => AddressThirdLine, () => HasAddressThirdLine);
        }

        public string PostCode
        {
            get => GetField<string>();
            // Input is trimmed and upper-cased before it is stored, so " ab1 2cd " is kept as "AB1
            // 2CD"; null stays null.
            set => SetField(value?.Trim().ToUpper(), () => PostCode, () => HasPostcode);
        }

        public string TownOrCity
        {
            get => GetField<string>();
            set => SetField(value, () => TownOrCity, () => HasTownOrCity);
        }

        public string County
        {
            get => GetField<string>();
            set => SetField(value, () => County, () => HasCounty);
        }

        public Country Country
        {
            get => GetField<Country>();
            set => SetField(value, () => Country, () => HasCountry);
        }

        /// <summary>
        /// Whitespace-only values and null values both count as missing.
        /// </summary>
        public bool HasMobileNumber => !string.IsNullOrWhiteSpace(MobileNumber);
        public bool HasAddressFirstLine => !string.IsNullOrWhiteSpace(AddressFirstLine);

        public bool HasAddressSecondLine => !string.IsNullOrWhiteSpace(AddressSecondLine);
        public bool HasAddressThirdLine => !string.IsNullOrWhiteSpace(AddressThirdLine);
        public bool HasTownOrCity => !string.IsNullOrWhiteSpace(TownOrCity);
        public bool HasCounty => !string.IsNullOrWhiteSpace(County);

        public bool HasPostcode => !string.IsNullOrWhiteSpace(PostCode);

        /// <summary>
        /// True only when a Country is set and its name is not blank.
        /// </summary>
        public bool HasCountry => !string.IsNullOrWhiteSpace(Country?.CountryName);

        public UserDetailsPanelViewModel(IConnectivity connectivity, IAddressClientApi addressClientApi, IPostcodeFormatter postcodeFormatter, IPersonalDetailsViewModel personalDetailsViewModel)
        {
            _connectivity = connectivity;
            _addressClientApi = addressClientApi;
            _postcodeFormatter = postcodeFormatter;
            _personalDetailsViewModel = personalDetailsViewModel;
            SelectDetailsCommand = new BaseCommand(async t => await SelectUserDetails());
        }

        protected override async Task UpdateForUser(User user)
        {
            PanelLoading = true;
            _user = user;

            // string.Join treats null parts as empty, so a null user yields a single space.
            NameSurname = string.Join(' ', _user?.FirstName, _user?.LastName);
            MobileNumber = _user?.MobileNumber;

            // An address with an empty Guid id is treated as no address, and in that case the
            // address properties keep whatever values they already had.
            if (_user?.Address != null && _user.Address.Id != Guid.Empty) {
                var address = _user.Address;
                AddressFirstLine = address.AddressLineOne;
                AddressSecondLine = address.AddressLineTwo;
                AddressThirdLine = address.AddressLineThree;

                // Blank postal codes bypass the formatter; other codes are formatted, and then the
                // PostCode setter trims and upper-cases the result.
                PostCode = string.IsNullOrWhiteSpace(address.PostalCode) ? address.PostalCode : _postcodeFormatter.FormatUKPostcodeUsingWhitespace(address.PostalCode);
                TownOrCity = address.TownOrCity;
                County = address.CountyOrState;
                // The country is looked up only when a two-letter code is present, so a user
                // without one keeps any earlier Country.
                if (!string.IsNullOrWhiteSpace(address.CountryAlpha2Code)) {
                    Result<Country> countryResult = await _addressClientApi.GetCountryByAlpha2Code(address.CountryAlpha2Code);
                    // A failed lookup leaves the country unresolved.
                    if (countryResult.Data.HasValue) {
                        Country = countryResult.Data.Value;
                    }
                }
            }

            PanelLoading = false;
        }

        /// <summary>
        /// One lock per panel instance, shared by every run of the details command.
        /// </summary>
        private readonly BypassLock _userDetailsPanelLock = new BypassLock();

        private async Task SelectUserDetails()
        {
            // Nothing opens before a user has been loaded.
            if (_user != null)
                await _userDetailsPanelLock.ActIfNotBusy(async () =>
                {
                    var pageModel = new UserDetailsPageModel(_connectivity, this, _personalDetailsViewModel);
                    // Init runs before the page is created, so the binding context is ready when
                    // the page is shown.
                    await pageModel.Init(_user, Parent);
                    var page = new UserDetailsPage
                    {
                        BindingContext = pageModel
                    };

                    // Parent must already be set through Initialise, and its current page must be
                    // a Xamarin.Forms Page for the cast and the push to succeed.
                    var parentPage = (Page)Parent.GetCurrentPage();
                    await parentPage.Navigation.PushAsync(page);
                });
        }
    }
}
