/*
 * Code-behind for a XAML page, compiled at build time and bound to ManageSubscriptionPageModel
 * through its generic base page.
 */
using AlviVel.Mobile.UI.PageModels.Subscription;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Subscription
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ManageSubscriptionPage : AlviVelBasePage<ManageSubscriptionPageModel>
	{
		public ManageSubscriptionPage()
		{
			// Loads the compiled XAML; controls declared there remain null until this call runs.
			this.InitializeComponent();
		}
	}
}
