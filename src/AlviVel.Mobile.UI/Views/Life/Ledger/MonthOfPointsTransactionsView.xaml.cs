/*
 * Code-behind for a XAML view whose constructor only loads its compiled markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Life.Ledger
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MonthOfPointsTransactionsView : ContentView
	{
		public MonthOfPointsTransactionsView()
		{
			InitializeComponent();
		}
	}
}
