/*
 * Code-behind for a XAML-compiled view that only loads its markup and adds no behavior.
 */
using AlviVel.Mobile.Models.Pack;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Pack.Leaderboards
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LeaderboardPanelView : ContentView
    {
		public LeaderboardPanelView()
		{
			// Builds the controls declared in the XAML, so named elements exist only after this
			// call.
			InitializeComponent ();
		}
	}
}
