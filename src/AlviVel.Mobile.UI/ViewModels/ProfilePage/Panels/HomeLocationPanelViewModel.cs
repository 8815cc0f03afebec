/*
 * Shows the dog's home country and postcode on a profile panel and opens the home location editor
 * when tapped. UpdateForDog fetches the address by the dog's id from the address API, then fetches
 * the country by its alpha-2 code. AddressLoading is true while those lookups run. The PostCode
 * setter trims and upper-cases its value and also announces HasPostcode.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Support;
using AlviVel.Maybe;
using AlviVel.Mobile.Connections.API.Address;
using AlviVel.Mobile.UI.PageModels.Dogs.Header;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;
using DogModel = AlviVel.Mobile.Models.Dog;
using Address = AlviVel.Common.Legacy.DTO.Address;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Panels
{
    public class HomeLocationPanelViewModel : ProfilePanelViewModel, IHomeLocationPanelViewModel
    {
        private readonly IAddressClientApi _addressClientApi;
        private readonly IPostcodeFormatter _postcodeFormatter;
        private readonly IProfileComponentService _profileComponentService;

        private DogModel _dog;
        /// <summary>
        /// Last address fetched. It is not cleared when a later dog has no address.
        /// </summary>
        private Address _dogAddress;

        public HomeLocationPanelViewModel(IAddressClientApi addressClientApi, IPostcodeFormatter postcodeFormatter,
            IProfileComponentService profileComponentService) : base(profileComponentService)
        {
            _addressClientApi = addressClientApi;
            _postcodeFormatter = postcodeFormatter;
            _profileComponentService = profileComponentService;
            SelectHomeLocationCommand = new BaseCommand<NavigationPage>((async (page) => await SelectHomeLocation(page)));
        }

        protected override async Task UpdateForDog(DogModel dog)
        {
            _dog = dog;
            AddressLoading = true;
            // A null or empty Guid both count as having no address.
            if (!(_dog.AddressId == default || _dog.AddressId == Guid.Empty))
            {
                var addressResult = await _addressClientApi.GetAddressById(_dog.AddressId.Value);
                // When the address lookup returns no data, HasAddress, Country and PostCode keep
                // their previous values.
                if (addressResult.Data.HasValue)
                {
                    _dogAddress = addressResult.Data.Value;
                    if (_dogAddress.CountryAlpha2Code != null)
                    {
                        var countryResult = await _addressClientApi.GetCountryByAlpha2Code(_dogAddress.CountryAlpha2Code);
                        // Country is only set when the lookup returns a result, so a failed lookup here
                        // leaves the country unresolved.
                        if (countryResult.Data.HasValue)
                        {
                            Country = countryResult.Data.Value;
                        }
                    }
                    // A blank postal code is passed through unchanged. Any other value is spaced
                    // by the UK formatter first, and the setter then trims and upper-cases it.
                    PostCode = 
                        string.IsNullOrWhiteSpace(_dogAddress.PostalCode) 
                            ? _dogAddress.PostalCode 
                            : _postcodeFormatter.FormatUKPostcodeUsingWhitespace(_dogAddress.PostalCode);
                    HasAddress = true;
                }
            }
            else
            {
                HasAddress = false;
            }
            AddressLoading = false;
        }
        
        private async Task SelectHomeLocation(NavigationPage page)
        {
            // Opens the home location editor for the stored dog.
            await _profileComponentService.Edit<HomeLocationComponentViewModel>(_dog, Parent.ToMaybe<DogProfilePageModel>(), ((IProfilePanelViewModel)this).ToMaybe<IProfilePanelViewModel>(), default, page);
        }
        
        public override string AutomationId => "HomeLocationPanel";

        public ICommand SelectHomeLocationCommand { get; }
        
        public Country Country { get => GetField<Country>(); set => SetField(value); }
        
        public string PostCode
        {
            get => GetField<string>();
            set
            {
                // A null value stays null through the ?. chain, so HasPostcode then reports false.
                var trimmedUpcasedValue = value?.Trim().ToUpper();
                // HasPostcode is derived from PostCode, so both are announced together.
                SetField(trimmedUpcasedValue, () => PostCode, () => HasPostcode);
            }
        }
        
        public bool AddressLoading { get => GetField<bool>(); set => SetField(value); }
        
        public bool HasAddress { get => GetField<bool>(); set => SetField(value); }
        
        public bool HasPostcode => !string.IsNullOrWhiteSpace(PostCode);
    }
}
