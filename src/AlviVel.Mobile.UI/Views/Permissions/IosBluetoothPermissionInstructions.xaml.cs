/*
 * Code-behind for a view compiled from XAML at build time, with no logic beyond construction.
 */
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.UI.Resources;

namespace AlviVel.Mobile.UI.Views.Permissions
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class IosBluetoothPermissionInstructions
    {
		public IosBluetoothPermissionInstructions()
		{
			// Creates the elements declared in the XAML markup.
			InitializeComponent();
		}
	}
}
