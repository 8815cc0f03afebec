/*
 * A Xamarin.Forms content view with no code-behind logic, whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Insurance.MainTab.PolicyStatus
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TechnicalProblemView : ContentView
	{
		public TechnicalProblemView()
		{
			// Loads the XAML-declared controls; without this call the view shows nothing.
			InitializeComponent();
		}
	}
}
