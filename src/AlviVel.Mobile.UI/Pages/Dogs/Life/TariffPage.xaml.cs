/*
 * Code-behind for a page whose generic base is tied to TariffPageModel.
 */
using AlviVel.Mobile.UI.PageModels.Dogs.Life;

namespace AlviVel.Mobile.UI.Pages.Dogs.Life
{
	public partial class TariffPage : AlviVelBasePage<TariffPageModel>
	{
		public TariffPage()
		{
			// Builds the controls declared in this page's XAML markup.
			InitializeComponent();
		}
	}
}
