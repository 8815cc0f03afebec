/*
 * A button that carries two bindable values, a position type and a corner radius. It stores them
 * but applies neither itself, leaving that to whatever reads them.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Controls
{
    public class ToggleButton : Button
    {
        public PositionType Position
        {
            get => (PositionType)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        public float PositionalCornerRadius
        {
            get => (float)GetValue(PositionalCornerRadiusProperty);
            set => SetValue(PositionalCornerRadiusProperty, value);
        }

        /// <summary>
        /// No default is given, so Position starts at the enum's default value.
        /// </summary>
        public static readonly BindableProperty PositionProperty = BindableProperty.Create(
            nameof(Position),
            typeof(PositionType),
            typeof(ToggleButton));

        /// <summary>
        /// The default is 50f, and any value set must be a float to match the declared type.
        /// </summary>
        public static readonly BindableProperty PositionalCornerRadiusProperty = BindableProperty.Create(
            nameof(PositionalCornerRadius),
            typeof(float),
            typeof(ToggleButton),
            50f);
    }
}
