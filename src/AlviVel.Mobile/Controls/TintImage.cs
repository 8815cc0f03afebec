using Xamarin.Forms;

namespace AlviVel.Mobile.Controls
{
    /// <summary>
    /// An image whose opaque pixels the platform renderer paints in TintColor; Transparent leaves
    /// the image as it is.
    /// </summary>
    public class TintImage : Image
    {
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
