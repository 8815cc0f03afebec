/*
 * Page code-behind whose XAML is compiled at build time; the generic base page ties it to its page
 * model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Monitor.Pair.Location
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class ConnectionErrorPage : AlviVel.Mobile.UI.Pages.OrangeNavWhiteContentBasePage<AlviVel.Mobile.UI.PageModels.Monitor.Pair.Location.ConnectionErrorPageModel>
	{
		public ConnectionErrorPage ()
		{
			// Builds the controls declared in the page's XAML markup.
			InitializeComponent ();
		}
	}
}
