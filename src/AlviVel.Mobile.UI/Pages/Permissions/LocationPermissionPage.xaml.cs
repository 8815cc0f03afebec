/*
 * XAML page typed to LocationPermissionViewModel through the generic PermissionGroupedPage base,
 * with its markup compiled at build time.
 */
using AlviVel.Mobile.UI.PageModels.Permissions;
using AlviVel.Mobile.UI.Pages.Permissions;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Permissions
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LocationPermissionPage : PermissionGroupedPage<LocationPermissionViewModel>
	{
		public LocationPermissionPage()
		{
			// Builds the XAML-declared controls, so named elements exist only after this call.
			InitializeComponent();
		}
	}
}
