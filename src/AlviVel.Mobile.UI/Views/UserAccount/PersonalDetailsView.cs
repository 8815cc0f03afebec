/*
 * Builds the personal details form in code and binds nearly every control by path to the
 * BindingContext. That context must expose properties such as FirstName, CountryOptions,
 * SelectedCountry, HasSelectedGbCountry, ListViewAddresses and VerifyPostcodeCommand. The view's
 * only own property is ShowKeyboard, which is passed through to the first-name box. The view model
 * drives visibility through HasSelectedGbCountry for the postcode finder, ListViewAddresses for
 * the address picker and ShowAddressFields for the typed address lines. Box gives every text field
 * a two-way Value binding, so typed text flows straight back into the view model.
 */
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Converters;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Theme;
using AlviVel.Mobile.UI.Views.Library;
using AlviVel.Mobile.UI.Views.Shared;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.UserAccount
{
    /// <summary>
    /// The user's personal details form, bound to a personal details view model: name, mobile
    /// number, country, and the address, which for the UK can be found from the postcode.
    /// ShowKeyboard focuses the first field.
    /// </summary>
    public class PersonalDetailsView : ContentView
    {
        /// <summary>
        /// Defaults to false, so no field takes focus unless a host sets this.
        /// </summary>
        public static readonly BindableProperty ShowKeyboardProperty = BindableProperty.Create(
            nameof(ShowKeyboard), typeof(bool), typeof(PersonalDetailsView), false);

        public PersonalDetailsView()
        {
            var firstName = Box("FirstName", OnboardingResources.AboutMePageFirstName, "FirstName");
            // This binding targets the view itself and not the BindingContext, so a page sets
            // ShowKeyboard on the view and only the first-name box reacts to it.
            firstName.SetBinding(TextBox.ShowKeyboardProperty, new Binding(nameof(ShowKeyboard), source: this));

            var lastName = Box("LastName", OnboardingResources.AboutMePageLastName, "LastName");

            var mobileNumber = Box("MobileNumber", OnboardingResources.AboutMePageMobileNumberOptional, "MobileNumber");
            mobileNumber.Keyboard = Keyboard.Telephone;
            // The path binds to the BindingContext's MobileNumberError. No other box in this form
            // gets an error binding.
            mobileNumber.SetBinding(TextBox.ErrorMessageProperty, "MobileNumberError");

            var country = new ItemPicker
            {
                AutomationId = "CountryPicker",
                TextField = "CountryName",
                Caption = OnboardingResources.AboutMePagePickerCaption,
                Placeholder = CommonResources.AddressCountryPickerBlankText,
                NativePickerHeading = CommonResources.AddressCountryPickerHeading,
                DestructiveText = CommonResources.AddressCountryPickerDestructiveText,
                HideDestructive = false
            };
            country.SetBinding(ItemPicker.ItemsSourceProperty, "CountryOptions");
            // TwoWay is set explicitly, so a choice made in the picker is written back to
            // SelectedCountry as well as shown from it.
            country.SetBinding(ItemPicker.CurrentItemProperty, new Binding("SelectedCountry", BindingMode.TwoWay));
            country.SetBinding(ItemPicker.ItemChangedCommandProperty, "CountryChangedCommand");
            country.SetBinding(ItemPicker.IsBusyProperty, "CountrySelectionInProgress");

            var postcode = Box("Postcode", CommonResources.AddressBoxPostalCode, "Postcode");
            postcode.SetBinding(TextBox.ReturnTypeProperty, "PostcodeReturnType");
            // The keyboard's return key and the Verify button both run VerifyPostcodeCommand, so
            // either one starts the postcode lookup. PostcodeReturnType replaces the Next return
            // type that Box set.
            postcode.SetBinding(TextBox.ReturnCommandProperty, "VerifyPostcodeCommand");

            var verify = new CustomButton
            {
                Text = CommonResources.AddressVerifyButton,
                AutomationId = "VerifyPostcodeButton",
                BackgroundColor = Colours.White,
                TextColor = Colours.PPOrange,
                CornerRadius = 19
            };
            verify.SetBinding(Button.CommandProperty, "VerifyPostcodeCommand");
            verify.SetBinding(IsVisibleProperty, "VerifyButtonVisible");

            // IsRunning is fixed at true, so only the IsVerifying binding on IsVisible turns the
            // spinner on and off.
            var verifying = new ActivityIndicator { IsRunning = true, Color = Colours.White };
            verifying.SetBinding(IsVisibleProperty, "IsVerifying");

            var addresses = new ItemPicker
            {
                AutomationId = "AddressPicker",
                TextField = "AddressLineOne",
                Placeholder = OnboardingResources.AboutMePageSelectAddressText,
                NativePickerHeading = OnboardingResources.AboutMePageSelectAddressText
            };
            addresses.SetBinding(ItemPicker.ItemsSourceProperty, "ListViewAddresses");
            addresses.SetBinding(ItemPicker.CurrentItemProperty, new Binding("SelectedAddress", BindingMode.TwoWay));
            addresses.SetBinding(ItemPicker.ItemChangedCommandProperty, "AddressChangedCommand");
            addresses.SetBinding(IsVisibleProperty, new Binding("ListViewAddresses", converter: new IsNotNullConverter()));

            var ukAddressFinder = new StackLayout { Spacing = 18, Children = { postcode, verify, verifying, addresses } };
            // The postcode box, button, spinner and address picker show only while
            // HasSelectedGbCountry is true. While it is true, each of them still follows its own
            // visibility binding.
            ukAddressFinder.SetBinding(IsVisibleProperty, "HasSelectedGbCountry");

            var addressFields = new StackLayout
            {
                Spacing = 18,
                Children =
                {
                    Box("AddressFirstLine", OnboardingResources.AboutMePageAddressFirstLine, "AddressFirstLine"),
                    Box("AddressSecondLine", OnboardingResources.AboutMePageAddressSecondLine, "AddressSecondLine"),
                    Box("AddressThirdLine", OnboardingResources.AboutMePageAddressThirdLine, "AddressThirdLine"),
                    Box("TownOrCity", OnboardingResources.AboutMePageTownOrCity, "TownOrCity"),
                    Box("County", OnboardingResources.AboutMePageCounty, "County")
                }
            };
            // The typed address lines have a flag of their own, separate from the postcode finder.
            // The view model decides whether both, either or neither are shown.
            addressFields.SetBinding(IsVisibleProperty, "ShowAddressFields");

            var validationFailed = new CustomLabel { FontFamily = Brand.UbuntuRegular, TextColor = Brand.ValidationErrorDefault, AutomationId = "PersonalDetailsValidationMessage" };
            validationFailed.SetBinding(Label.TextProperty, "ValidationFailedMessage");

            Content = new StackLayout
            {
                Spacing = 18,
                Children = { firstName, lastName, mobileNumber, country, ukAddressFinder, addressFields, validationFailed }
            };
        }

        public bool ShowKeyboard
        {
            get => (bool)GetValue(ShowKeyboardProperty);
            set => SetValue(ShowKeyboardProperty, value);
        }

        /// <summary>
        /// Every box starts with ReturnType Next, and a later binding can replace it, as the
        /// postcode box does. The TwoWay Value binding on valuePath is what carries typed text into
        /// the view model.
        /// </summary>
        private static TextBox Box(string automationId, string title, string valuePath)
        {
            var box = new TextBox { AutomationId = automationId, Title = title, ReturnType = ReturnType.Next };
            box.SetBinding(TextBox.ValueProperty, new Binding(valuePath, BindingMode.TwoWay));
            return box;
        }
    }
}
