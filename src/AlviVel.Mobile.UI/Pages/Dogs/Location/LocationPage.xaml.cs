/*
 * Xamarin.Forms page code-behind whose generic base is given LocationPageModel, with its XAML
 * compiled at build time.
 */
using AlviVel.Mobile.UI.PageModels.Dogs.Location;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Location
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocationPage : AlviVelBasePage<LocationPageModel>
    {
        /// <summary>
        /// InitializeComponent builds the controls declared in the XAML.
        /// </summary>
        public LocationPage() => InitializeComponent();
    }
}
