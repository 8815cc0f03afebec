/*
 * List view built with the RetainElement caching strategy, which keeps one cell per item instead
 * of recycling cells. It also exposes a bindable IsScrollbarVisible flag.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.Controls
{
    public class CustomListView : ListView
    {
        public CustomListView() : base(ListViewCachingStrategy.RetainElement){}

        public bool IsScrollbarVisible
        {
            get => (bool) GetValue(IsScrollbarVisibleProperty);
            set => SetValue(IsScrollbarVisibleProperty, value);
        }

        /// <summary>
        /// The flag reads true until it is set to false.
        /// </summary>
        public static readonly BindableProperty IsScrollbarVisibleProperty = BindableProperty.Create(
            nameof(IsScrollbarVisible), typeof(bool), typeof(CustomListView), defaultValue: true);
    }
}
