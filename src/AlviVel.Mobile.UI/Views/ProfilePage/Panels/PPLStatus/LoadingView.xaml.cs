/*
 * Code-behind for another PPLStatusContentView panel whose content comes only from its compiled
 * XAML.
 */
using AlviVel.Mobile.UI.Theme;
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Panels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.ProfilePage.Panels.PPLStatus
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoadingView : PPLStatusContentView
	{
		public LoadingView()
		{
			// Creates the markup-defined children; without it the view stays empty.
			InitializeComponent();
		}
	}
}
