/*
 * Code-behind for the life page, built on the base page typed to LifePageModel.
 */
using AlviVel.Mobile.UI.PageModels.Dogs.Life;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Life
{
	public partial class LifePage : AlviVelBasePage<LifePageModel>
	{
		public LifePage()
		{
			// Builds the page's controls from its XAML markup.
			InitializeComponent();
		}
	}
}
