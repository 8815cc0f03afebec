/*
 * Draws a 24-unit tick box as one of two images and flips its checked state on each tap. IsChecked
 * drives everything: its change callback swaps the image source, and the tap command writes back
 * through the property, so any two-way bound source receives the new value.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Library
{
    /// <summary>
    /// A tick box drawn as an image; tapping it flips IsChecked, which is bound two-way.
    /// </summary>
    public class AlviVelCheckBoxView : ContentView
    {
        private const string CheckedImage = "Library/checkbox_checked.png";
        private const string UncheckedImage = "Library/checkbox_unchecked.png";

        /// <summary>
        /// Two-way by default, so a bound model sees taps without the binding having to set a mode.
        /// The callback runs only when the value actually changes.
        /// </summary>
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(
            nameof(IsChecked),
            typeof(bool),
            typeof(AlviVelCheckBoxView),
            false,
            BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((AlviVelCheckBoxView)bindable).UpdateImage());

        private readonly Image _image;

        public AlviVelCheckBoxView()
        {
            _image = new Image { WidthRequest = 24, HeightRequest = 24, Aspect = Aspect.AspectFit };
            Content = _image;
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => IsChecked = !IsChecked) });
            // Needed because the property callback does not run for the default false, so without
            // this call the box would start with no image.
            UpdateImage();
        }

        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        private void UpdateImage()
        {
            _image.Source = IsChecked ? CheckedImage : UncheckedImage;
        }
    }
}
