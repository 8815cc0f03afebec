/*
 * Flyout page with a bindable double, TopSectionHeight, which XAML or bindings can set; the
 * property reads and writes through the bindable store.
 */
using AlviVel.Mobile.UI.Services.Helpers;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Pages
{
    public class StackedFlyoutPage : FlyoutPage
    {
        public double TopSectionHeight
        {
            get => (double)GetValue(TopSectionHeightProperty);
            set => SetValue(TopSectionHeightProperty, value);
        }
        
        /// <summary>
        /// The default is 0, so TopSectionHeight returns 0 until a value is set.
        /// </summary>
        public static BindableProperty TopSectionHeightProperty = BindablePropertyCreator.Create<StackedFlyoutPage, double>(self => self.TopSectionHeight, 0);

    }
}
