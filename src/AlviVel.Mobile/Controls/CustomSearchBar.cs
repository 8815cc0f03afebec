/*
 * Extends the Xamarin.Forms search bar with three bindable styling values: a tint color that
 * defaults to gray, and two style strings that default to "Default". Each is stored in the
 * bindable property system and binds two-way by default. This class only holds the values and does
 * not apply them itself.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.Controls
{
    public class CustomSearchBar : SearchBar
    {
        /// <summary>
        /// Uses the generic expression-based Create overload, so the property name comes from the
        /// Tint accessor.
        /// </summary>
        public static readonly BindableProperty TintProperty =
            BindableProperty.Create<CustomSearchBar, Color>(p => p.Tint, Color.Gray, BindingMode.TwoWay);

        public Color Tint
        {
            get { return (Color)GetValue(TintProperty); }
            set { SetValue(TintProperty, value); }
        }

        public static readonly BindableProperty SearchStyleProperty =
            BindableProperty.Create<CustomSearchBar, string>(p => p.SearchStyle, "Default", BindingMode.TwoWay);

        public string SearchStyle
        {
            get { return (string)GetValue(SearchStyleProperty); }
            set { SetValue(SearchStyleProperty, value); }
        }

        public static readonly BindableProperty BarStyleProperty =
            BindableProperty.Create<CustomSearchBar, string>(p => p.BarStyle, "Default", BindingMode.TwoWay);

        public string BarStyle
        {
            get { return (string)GetValue(BarStyleProperty); }
            set { SetValue(BarStyleProperty, value); }
        }
    }
}
