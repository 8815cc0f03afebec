/*
 * Shows a shield image, the product's name and an optional policy number, all set in code rather
 * than bound. Each of the three bindable properties calls Update when it changes. Update rebuilds
 * all three parts from the current values, so the order in which a page sets the properties does
 * not matter.
 */
using AlviVel.InsuranceService.DataTransfer.Dtos.Enums;
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Insurance
{
    /// <summary>
    /// The shield of the policy's product (premium or standard) with the product's name and, if
    /// known, the policy number. A greyed-out shield stands for a policy that will not renew.
    /// </summary>
    public class ProductSpecificShieldView : ContentView
    {
        public static readonly BindableProperty ProductTypeProperty = BindableProperty.Create(
            nameof(ProductType), typeof(ProductType), typeof(ProductSpecificShieldView), null,
            propertyChanged: (bindable, oldValue, newValue) => ((ProductSpecificShieldView)bindable).Update());

        public static readonly BindableProperty PolicyNumberProperty = BindableProperty.Create(
            nameof(PolicyNumber), typeof(string), typeof(ProductSpecificShieldView), null,
            propertyChanged: (bindable, oldValue, newValue) => ((ProductSpecificShieldView)bindable).Update());

        public static readonly BindableProperty IsGreyedOutProperty = BindableProperty.Create(
            nameof(IsGreyedOut), typeof(bool), typeof(ProductSpecificShieldView), false,
            propertyChanged: (bindable, oldValue, newValue) => ((ProductSpecificShieldView)bindable).Update());

        /// <summary>
        /// Held as fields so Update can rewrite them after construction.
        /// </summary>
        private readonly Image _shield;
        private readonly CustomLabel _productName;
        private readonly CustomLabel _policyNumber;

        public ProductSpecificShieldView()
        {
            _shield = new Image { HeightRequest = 90, Aspect = Aspect.AspectFit, HorizontalOptions = LayoutOptions.Center };
            _productName = new CustomLabel { FontFamily = Brand.UbuntuBold, FontSize = 20, TextColor = TextColours.NormalText, HorizontalTextAlignment = TextAlignment.Center };
            _policyNumber = new CustomLabel { FontFamily = Brand.UbuntuRegular, TextColor = TextColours.NormalText, HorizontalTextAlignment = TextAlignment.Center, AutomationId = "PolicyNumber" };
            Content = new StackLayout { Spacing = 5, Children = { _shield, _productName, _policyNumber } };
            // Change callbacks fire only when a value changes, so this first call sets up the view
            // for the default values.
            Update();
        }

        public ProductType ProductType
        {
            get => (ProductType)GetValue(ProductTypeProperty);
            set => SetValue(ProductTypeProperty, value);
        }

        public string PolicyNumber
        {
            get => (string)GetValue(PolicyNumberProperty);
            set => SetValue(PolicyNumberProperty, value);
        }

        public bool IsGreyedOut
        {
            get => (bool)GetValue(IsGreyedOutProperty);
            set => SetValue(IsGreyedOutProperty, value);
        }

        private void Update()
        {
            // Any product type other than Premium gets the standard shield and name.
            var isPremium = ProductType == ProductType.Premium;
            // The file name is built from two choices. For example, a premium policy that is
            // greyed out gives Insurance/shield_premium_grey.png, and a standard one that is not
            // gives Insurance/shield_standard.png.
            _shield.Source = $"Insurance/shield_{(isPremium ? "premium" : "standard")}{(IsGreyedOut ? "_grey" : string.Empty)}.png";
            // When ProductType is null the name is left empty, though the shield still shows the
            // standard image.
            _productName.Text = ProductType == null ? string.Empty : isPremium ? InsuranceResources.PremiumProductName : InsuranceResources.StandardProductName;
            // A null or empty number gives empty text and hides the label, so it takes no space in
            // the stack; otherwise the number is placed into the PolicyNumberFormat resource.
            _policyNumber.Text = string.IsNullOrEmpty(PolicyNumber) ? string.Empty : string.Format(InsuranceResources.PolicyNumberFormat, PolicyNumber);
            _policyNumber.IsVisible = !string.IsNullOrEmpty(PolicyNumber);
        }
    }
}
