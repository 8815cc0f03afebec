/*
 * Xamarin.Forms view whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Insurance.MainTab
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PolicyInForceView : ContentView
	{
		public PolicyInForceView()
		{
			// Builds the XAML-declared children; without it the view stays empty.
			InitializeComponent();
		}
	}
}
