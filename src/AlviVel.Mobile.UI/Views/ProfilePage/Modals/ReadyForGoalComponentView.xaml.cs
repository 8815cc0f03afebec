/*
 * Code-behind for a XAML-defined profile modal view, whose markup is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.ProfilePage.Modals
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ReadyForGoalComponentView : ProfileComponentContentBaseView
	{
		public ReadyForGoalComponentView()
		{
			// Builds the XAML-declared children; named elements stay null until this call.
			InitializeComponent();
		}
	}
}
