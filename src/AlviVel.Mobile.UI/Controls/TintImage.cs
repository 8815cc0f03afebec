using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Controls
{
    /// <summary>
    /// An image whose non-transparent pixels the platform renderer paints in TintColor.
    /// </summary>
    public class TintImage : Image
    {
        /// <summary>
        /// Transparent means no tint.
        /// </summary>
        public static readonly BindableProperty TintColorProperty = BindableProperty.Create(
            nameof(TintColor),
            typeof(Color),
            typeof(TintImage),
            Color.Transparent);

        public Color TintColor
        {
            get => (Color)GetValue(TintColorProperty);
            set => SetValue(TintColorProperty, value);
        }
    }
}
