/*
 * Code-behind for a compiled-XAML panel derived from PPLStatusContentView; its layout lives
 * entirely in the paired XAML markup.
 */
using AlviVel.Mobile.UI.Theme;
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Panels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Resources;

namespace AlviVel.Mobile.UI.Views.ProfilePage.Panels.PPLStatus
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class InsuranceMembershipView : PPLStatusContentView
	{
		public InsuranceMembershipView()
		{
			// Builds the XAML-declared elements; anything touching named elements must run after
			// this call.
			InitializeComponent();
		}
	}
}
