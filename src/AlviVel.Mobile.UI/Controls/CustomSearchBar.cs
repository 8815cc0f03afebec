/*
 * A SearchBar that adds a single bindable colour, Tint, which is gray unless a style, binding or
 * setter gives it another value.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Controls
{
    public class CustomSearchBar : SearchBar
    {
        /// <summary>
        /// Colour of the search bar's cursor and icons.
        /// </summary>
        public static readonly BindableProperty TintProperty = BindableProperty.Create(
            nameof(Tint),
            typeof(Color),
            typeof(CustomSearchBar),
            Color.Gray);

        /// <summary>
        /// Backed by TintProperty, so this accessor, style setters and bindings all read and write
        /// the same stored value.
        /// </summary>
        public Color Tint
        {
            get => (Color)GetValue(TintProperty);
            set => SetValue(TintProperty, value);
        }
    }
}
