/*
 * Renders a battery status as an image chosen by file name, plus an optional percentage label. A
 * single Update method rebuilds both whenever the level, charging flag, colour mode or label
 * position changes. Update builds the name "Location/battery_{state}_{colour}.png" from those
 * values, writes the label text, and then refills the stack so the label sits above the icon,
 * below it, or nowhere. Size, rotation and opacity need no rebuild, because they are bound
 * straight onto the icon. Text style and primary font size are pushed onto the label directly by
 * their own property-changed callbacks.
 */
using System;
using AlviVel.Mobile.UI.Controls;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Location.Indicators
{
    /// <summary>
    /// A battery icon filled to the battery level, drawn in ColourMode's colour, with the level
    /// as a percentage above or below it (or no label). A charging battery shows the charging icon.
    /// </summary>
    public class BatteryIndicationView : ContentView
    {
        /// <summary>
        /// Null means the level is not known: the icon then shows the "unknown" state and the label
        /// is empty. Values outside 0 to 1 are clamped, not rejected.
        /// </summary>
        public static readonly BindableProperty BatteryLevelFractionProperty = BindableProperty.Create(
            nameof(BatteryLevelFraction), typeof(double?), typeof(BatteryIndicationView), null,
            propertyChanged: (bindable, oldValue, newValue) => ((BatteryIndicationView)bindable).Update());

        public static readonly BindableProperty IsChargingProperty = BindableProperty.Create(
            nameof(IsCharging), typeof(bool), typeof(BatteryIndicationView), false,
            propertyChanged: (bindable, oldValue, newValue) => ((BatteryIndicationView)bindable).Update());

        public static readonly BindableProperty ColourModeProperty = BindableProperty.Create(
            nameof(ColourMode), typeof(ColourMode), typeof(BatteryIndicationView), ColourMode.White,
            propertyChanged: (bindable, oldValue, newValue) => ((BatteryIndicationView)bindable).Update());

        public static readonly BindableProperty LabelPositionProperty = BindableProperty.Create(
            nameof(LabelPosition), typeof(LabelPosition), typeof(BatteryIndicationView), LabelPosition.None,
            propertyChanged: (bindable, oldValue, newValue) => ((BatteryIndicationView)bindable).Update());

        /// <summary>
        /// Bound to both the width and the height of the icon, so the icon's box is always square
        /// at this size; no property-changed callback is needed.
        /// </summary>
        public static readonly BindableProperty IconSizeProperty = BindableProperty.Create(
            nameof(IconSize), typeof(double), typeof(BatteryIndicationView), 26d);

        public static readonly BindableProperty IconRotationProperty = BindableProperty.Create(
            nameof(IconRotation), typeof(double), typeof(BatteryIndicationView), 0d);

        public static readonly BindableProperty BatteryOpacityProperty = BindableProperty.Create(
            nameof(BatteryOpacity), typeof(double), typeof(BatteryIndicationView), 1d);

        /// <summary>
        /// Applied to the label at once instead of through Update, since a new style does not
        /// change which icon or text is shown.
        /// </summary>
        public static readonly BindableProperty TextStyleProperty = BindableProperty.Create(
            nameof(TextStyle), typeof(Style), typeof(BatteryIndicationView), null,
            propertyChanged: (bindable, oldValue, newValue) => ((BatteryIndicationView)bindable)._label.Style = (Style)newValue);

        public static readonly BindableProperty PrimaryTextSizeProperty = BindableProperty.Create(
            nameof(PrimaryTextSize), typeof(double), typeof(BatteryIndicationView), 12d,
            propertyChanged: (bindable, oldValue, newValue) => ((BatteryIndicationView)bindable)._label.FontSize = (double)newValue);

        public static readonly BindableProperty SecondaryTextSizeProperty = BindableProperty.Create(
            nameof(SecondaryTextSize), typeof(double), typeof(BatteryIndicationView), 12d);

        /// <summary>
        /// A plain label is enough where the view is small; kept for the XAML that asks for it.
        /// </summary>
        public static readonly BindableProperty UseLightweightLabelProperty = BindableProperty.Create(
            nameof(UseLightweightLabel), typeof(bool), typeof(BatteryIndicationView), false);

        private readonly Image _icon;
        private readonly CustomLabel _label;
        /// <summary>
        /// Holds the icon and the label in the order LabelPosition asks for; Update clears it and
        /// fills it again.
        /// </summary>
        private readonly StackLayout _stack;

        public BatteryIndicationView()
        {
            _icon = new Image { Aspect = Aspect.AspectFit, HorizontalOptions = LayoutOptions.Center };
            _icon.SetBinding(WidthRequestProperty, new Binding(nameof(IconSize), source: this));
            _icon.SetBinding(HeightRequestProperty, new Binding(nameof(IconSize), source: this));
            _icon.SetBinding(RotationProperty, new Binding(nameof(IconRotation), source: this));
            _icon.SetBinding(OpacityProperty, new Binding(nameof(BatteryOpacity), source: this));

            _label = new CustomLabel { HorizontalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.Center };
            _stack = new StackLayout { Spacing = 0 };
            Content = _stack;
            // Xamarin.Forms does not run propertyChanged for default values, so without this call
            // the icon would have no source until some property was set. The label must already
            // exist at this point because Update writes to it.
            Update();
        }

        public double? BatteryLevelFraction
        {
            get => (double?)GetValue(BatteryLevelFractionProperty);
            set => SetValue(BatteryLevelFractionProperty, value);
        }

        public bool IsCharging
        {
            get => (bool)GetValue(IsChargingProperty);
            set => SetValue(IsChargingProperty, value);
        }

        public ColourMode ColourMode
        {
            get => (ColourMode)GetValue(ColourModeProperty);
            set => SetValue(ColourModeProperty, value);
        }

        public LabelPosition LabelPosition
        {
            get => (LabelPosition)GetValue(LabelPositionProperty);
            set => SetValue(LabelPositionProperty, value);
        }

        public double IconSize
        {
            get => (double)GetValue(IconSizeProperty);
            set => SetValue(IconSizeProperty, value);
        }

        public double IconRotation
        {
            get => (double)GetValue(IconRotationProperty);
            set => SetValue(IconRotationProperty, value);
        }

        public double BatteryOpacity
        {
            get => (double)GetValue(BatteryOpacityProperty);
            set => SetValue(BatteryOpacityProperty, value);
        }

        public Style TextStyle
        {
            get => (Style)GetValue(TextStyleProperty);
            set => SetValue(TextStyleProperty, value);
        }

        public double PrimaryTextSize
        {
            get => (double)GetValue(PrimaryTextSizeProperty);
            set => SetValue(PrimaryTextSizeProperty, value);
        }

        public double SecondaryTextSize
        {
            get => (double)GetValue(SecondaryTextSizeProperty);
            set => SetValue(SecondaryTextSizeProperty, value);
        }

        public bool UseLightweightLabel
        {
            get => (bool)GetValue(UseLightweightLabelProperty);
            set => SetValue(UseLightweightLabelProperty, value);
        }

        /// <summary>
        /// The icon shows the level in quarters, rounded up so any charge shows at least a
        /// quarter.
        /// </summary>
        private void Update()
        {
            // The enum name in lower case, e.g. ColourMode.White gives "white", becomes the last
            // part of the file name.
            var colour = ColourMode.ToString().ToLowerInvariant();
            var level = BatteryLevelFraction;
            string state;
            // Charging takes precedence over any level, so a charging battery at 30% shows the
            // charging icon while the label still reads 30%.
            if (IsCharging)
            {
                state = "charging";
            }
            else if (level == null)
            {
                state = "unknown";
            }
            else
            {
                // Clamps to 0..1, then rounds up to quarters. For example, 0.3 gives ceil(1.2) =
                // 2, shown as "50"; 0 and negative values give "0"; 0.76 gives 4, shown as "100";
                // and 1.5 is clamped to 1, also "100".
                var quarters = (int)Math.Ceiling(Math.Max(0d, Math.Min(1d, level.Value)) * 4);
                state = (quarters * 25).ToString();
            }

            // For example, level 0.3, not charging, in White gives
            // "Location/battery_50_white.png".
            _icon.Source = $"Location/battery_{state}_{colour}.png";
            // The percentage uses the same clamp but ordinary rounding: 0.304 gives 30%.
            // Math.Round sends halves to the even number, so 0.125 gives 12%.
            _label.Text = level == null ? string.Empty : $"{Math.Round(Math.Max(0d, Math.Min(1d, level.Value)) * 100)}%";

            // The children are removed and added again on every update so that their order can
            // follow LabelPosition; the same two controls are reused, not recreated.
            _stack.Children.Clear();
            switch (LabelPosition)
            {
                case LabelPosition.Top:
                    _stack.Children.Add(_label);
                    _stack.Children.Add(_icon);
                    break;
                case LabelPosition.Bottom:
                    _stack.Children.Add(_icon);
                    _stack.Children.Add(_label);
                    break;
                // LabelPosition.None, and any other value, shows the icon alone. The label still
                // gets its text, so it is ready if the position changes later.
                default:
                    _stack.Children.Add(_icon);
                    break;
            }
        }
    }
}
