/*
 * Shows a single signal icon whose file name, "Location/signal_{n}_{colour}.png", is rebuilt by
 * Update whenever SignalStrength or ColourMode changes. IconSize is bound straight onto the icon's
 * width and height and needs no rebuild. Both other properties must be valid enum values at all
 * times, since each one becomes part of the file name.
 */
using AlviVel.Common.Location;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Location.Indicators
{
    /// <summary>
    /// A mobile signal icon with as many bars as the signal strength, in ColourMode's colour.
    /// </summary>
    public class SignalIndicationView : ContentView
    {
        public static readonly BindableProperty SignalStrengthProperty = BindableProperty.Create(
            nameof(SignalStrength), typeof(SignalStrength), typeof(SignalIndicationView), SignalStrength.Zero,
            propertyChanged: (bindable, oldValue, newValue) => ((SignalIndicationView)bindable).Update());

        public static readonly BindableProperty ColourModeProperty = BindableProperty.Create(
            nameof(ColourMode), typeof(ColourMode), typeof(SignalIndicationView), ColourMode.White,
            propertyChanged: (bindable, oldValue, newValue) => ((SignalIndicationView)bindable).Update());

        public static readonly BindableProperty IconSizeProperty = BindableProperty.Create(
            nameof(IconSize), typeof(double), typeof(SignalIndicationView), 26d);

        private readonly Image _icon;

        public SignalIndicationView()
        {
            _icon = new Image { Aspect = Aspect.AspectFit };
            _icon.SetBinding(WidthRequestProperty, new Binding(nameof(IconSize), source: this));
            _icon.SetBinding(HeightRequestProperty, new Binding(nameof(IconSize), source: this));
            Content = _icon;
            // Default values do not raise propertyChanged, so this call sets the first icon from
            // SignalStrength.Zero and ColourMode.White.
            Update();
        }

        public SignalStrength SignalStrength
        {
            get => (SignalStrength)GetValue(SignalStrengthProperty);
            set => SetValue(SignalStrengthProperty, value);
        }

        public ColourMode ColourMode
        {
            get => (ColourMode)GetValue(ColourModeProperty);
            set => SetValue(ColourModeProperty, value);
        }

        public double IconSize
        {
            get => (double)GetValue(IconSizeProperty);
            set => SetValue(IconSizeProperty, value);
        }

        private void Update()
        {
            // The strength goes into the name as the enum's numeric value, not its name, and the
            // colour as its lower-case name. The image files must therefore be named after the
            // enum's underlying numbers.
            _icon.Source = $"Location/signal_{(int)SignalStrength}_{ColourMode.ToString().ToLowerInvariant()}.png";
        }
    }
}
