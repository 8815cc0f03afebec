/*
 * Master-detail page with one extra bindable double, TopSectionHeight, which defaults to 0 and
 * binds two-way, so a binding can both set and read it.
 */
using AlviVel.Mobile.UI.Services.Helpers;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Pages
{
    public class StackedMasterDetailPage : MasterDetailPage
    {
        public static BindableProperty TopSectionHeightProperty = BindablePropertyCreator.Create<StackedMasterDetailPage, double>(
            self => self.TopSectionHeight,
            0,
            BindingMode.TwoWay);


        public double TopSectionHeight
        {
            // The value is read through the bindable property, so values set by bindings or styles
            // show up here.
            get => (double) GetValue(TopSectionHeightProperty);
            set => SetValue(TopSectionHeightProperty, value);
        }

    }
}
