/*
 * Code-behind for a view whose XAML markup is compiled at build time.
 */
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.UI.Resources;

namespace AlviVel.Mobile.UI.Views.Permissions
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class IosBluetoothEnableInstructions
    {
		public IosBluetoothEnableInstructions()
		{
			// Builds the elements declared in the markup.
			InitializeComponent();
		}
	}
}
