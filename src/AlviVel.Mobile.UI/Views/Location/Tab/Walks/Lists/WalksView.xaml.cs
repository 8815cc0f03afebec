/*
 * Code-behind for a compiled-XAML view whose constructor only loads its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Location.Tab.Walks.Lists
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WalksView : ContentView
	{
		public WalksView()
		{
			InitializeComponent();
		}
	}
}
