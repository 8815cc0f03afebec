/*
 * Image subclass that adds a bindable border thickness and border colour. The class stores both
 * values and applies neither itself.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.Controls
{
    public class CircleImage : Image
    {
        /// <summary>
        /// An int that defaults to 0, so a fractional thickness cannot be stored.
        /// </summary>
        public static readonly BindableProperty BorderThicknessProperty =
                    BindableProperty.Create<CircleImage, int>(
                p => p.BorderThickness, 0);

        /// <summary>
        /// Defaults to white.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create<CircleImage, Color>(
                p => p.BorderColor, Color.White);

        public int BorderThickness
        {
            get =>
                (int)GetValue(BorderThicknessProperty);
            set => SetValue(BorderThicknessProperty, value);
        }

        public Color BorderColor
        {
            get =>
                (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }
    }
}
