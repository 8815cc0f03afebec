/*
 * Permission page bound to a location-enabled view model, with its XAML compiled ahead and built
 * on construction.
 */
namespace AlviVel.Mobile.UI.Pages.Permissions {
    
    
    [Xamarin.Forms.Xaml.XamlCompilationAttribute(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class LocationEnabledPage : PermissionGroupedPage<AlviVel.Mobile.UI.PageModels.Permissions.LocationEnabledViewModel> {
        
        public LocationEnabledPage() {
            // Creates the XAML-declared controls; without this call the page's declared content is
            // never built.
            this.InitializeComponent();
        }
    }
}
