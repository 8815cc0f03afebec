/*
 * Code-behind for a page whose controls are declared in XAML and compiled at build time, typed to
 * InformationCheckPageModel through its base.
 */
using AlviVel.Mobile.UI.Pages;
using AlviVel.Mobile.UI.PageModels.Dogs.Insurance;
using AlviVel.Mobile.UI.Services.State;
using AlviVel.Mobile.UI.Views.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Insurance
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class InformationCheckPage : AlviVelBasePage<InformationCheckPageModel>
	{
		public InformationCheckPage()
		{
			// Builds the controls declared in XAML; any code that touches them must come after
			// this call.
			InitializeComponent();
		}
	}
}
