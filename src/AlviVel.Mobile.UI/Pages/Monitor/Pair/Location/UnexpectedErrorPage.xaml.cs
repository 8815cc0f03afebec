/*
 * Xamarin.Forms page whose layout comes from compiled XAML, paired through its generic base page
 * with UnexpectedErrorPageModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Monitor.Pair.Location
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class UnexpectedErrorPage : AlviVel.Mobile.UI.Pages.OrangeNavWhiteContentBasePage<PageModels.Monitor.Pair.Location.UnexpectedErrorPageModel>
	{
        public UnexpectedErrorPage()
		{
			// Builds the XAML-defined content; without this call the page shows nothing.
			InitializeComponent();
		}
    }
}
