/*
 * Code-behind for a Xamarin Forms content view whose layout is defined in its XAML file, compiled
 * ahead of time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Theme;
using AlviVel.Mobile.UI.Views.Pack.Statistics.PopularListings;

namespace AlviVel.Mobile.UI.Views.Pack.Statistics.PopularBreeds
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopularBreedsPanelView : ContentView
	{
		public PopularBreedsPanelView ()
		{
			// This builds the XAML-defined children, so named elements exist only after this call.
			InitializeComponent ();
		}
	}
}
