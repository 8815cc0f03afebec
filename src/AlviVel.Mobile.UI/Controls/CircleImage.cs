/*
 * Declares an image view with two bindable border properties that the platform renderer reads when
 * clipping it to a circle.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Controls
{
    /// <summary>
    /// An image the platform renderer clips to a circle with a border.
    /// </summary>
    public class CircleImage : Image
    {
        /// <summary>
        /// Defaults to 0, so unless a thickness is set the white default border colour is paired
        /// with a zero-thickness border.
        /// </summary>
        public static readonly BindableProperty BorderThicknessProperty = BindableProperty.Create(
            nameof(BorderThickness),
            typeof(int),
            typeof(CircleImage),
            0);

        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(
            nameof(BorderColor),
            typeof(Color),
            typeof(CircleImage),
            Color.White);

        /// <summary>
        /// Reads and writes through BorderThicknessProperty, so styles, bindings and this setter
        /// all change the same value.
        /// </summary>
        public int BorderThickness
        {
            get => (int)GetValue(BorderThicknessProperty);
            set => SetValue(BorderThicknessProperty, value);
        }

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }
    }
}
