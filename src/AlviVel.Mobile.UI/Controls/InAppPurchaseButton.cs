/*
 * Drives a subscription button from three bindable inputs: the option sets its text, and the
 * secondary flag swaps Style between SecondaryStyle and the style set from outside. Each input
 * runs its update as soon as its value changes. OnPropertyChanged captures the outside style
 * whenever Style is set to anything other than SecondaryStyle, so UpdateStyle has something to
 * restore. The outside style must be set before the button turns secondary: if not, nothing is
 * captured, and turning the flag off later leaves SecondaryStyle in place.
 */
using AlviVel.Mobile.UI.ViewModels.Subscription;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Controls
{
    /// <summary>
    /// A button for one subscription option: it shows the option's label and takes
    /// SecondaryStyle instead of its own style when the option is a secondary one.
    /// </summary>
    public class InAppPurchaseButton : CustomButton
    {
        public static readonly BindableProperty SubscriptionOptionProperty = BindableProperty.Create(
            nameof(SubscriptionOption),
            typeof(SubscriptionChangeOption),
            typeof(InAppPurchaseButton),
            null,
            propertyChanged: (bindable, oldValue, newValue) => ((InAppPurchaseButton)bindable).UpdateText());

        public static readonly BindableProperty SecondaryStyleProperty = BindableProperty.Create(
            nameof(SecondaryStyle),
            typeof(Style),
            typeof(InAppPurchaseButton),
            null,
            propertyChanged: (bindable, oldValue, newValue) => ((InAppPurchaseButton)bindable).UpdateStyle());

        public static readonly BindableProperty IsSecondaryOptionProperty = BindableProperty.Create(
            nameof(IsSecondaryOption),
            typeof(bool),
            typeof(InAppPurchaseButton),
            false,
            propertyChanged: (bindable, oldValue, newValue) => ((InAppPurchaseButton)bindable).UpdateStyle());

        /// <summary>
        /// The last style set on the button that was not SecondaryStyle. While it is null, a
        /// non-secondary update leaves Style untouched.
        /// </summary>
        private Style _primaryStyle;

        public SubscriptionChangeOption SubscriptionOption
        {
            get => (SubscriptionChangeOption)GetValue(SubscriptionOptionProperty);
            set => SetValue(SubscriptionOptionProperty, value);
        }

        public Style SecondaryStyle
        {
            get => (Style)GetValue(SecondaryStyleProperty);
            set => SetValue(SecondaryStyleProperty, value);
        }

        public bool IsSecondaryOption
        {
            get => (bool)GetValue(IsSecondaryOptionProperty);
            set => SetValue(IsSecondaryOptionProperty, value);
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // Remembers the style set from outside, so it can be put back if the option stops
            // being a secondary one.
            if (propertyName == StyleProperty.PropertyName && Style != SecondaryStyle)
            {
                _primaryStyle = Style;
            }
        }

        private void UpdateText()
        {
            // A null option gives null Text, which clears the label.
            Text = SubscriptionOption?.DisplayLabel;
        }

        /// <summary>
        /// Runs when either the flag or SecondaryStyle changes, so the two can be set in either
        /// order. A secondary option with no SecondaryStyle yet falls back to the captured style.
        /// </summary>
        private void UpdateStyle()
        {
            if (IsSecondaryOption && SecondaryStyle != null)
            {
                // This raises OnPropertyChanged for Style, but the check there stops
                // SecondaryStyle from overwriting _primaryStyle.
                Style = SecondaryStyle;
            }
            else if (_primaryStyle != null)
            {
                Style = _primaryStyle;
            }
        }
    }
}
