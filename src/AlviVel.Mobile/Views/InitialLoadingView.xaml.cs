/*
 * Code-behind for a view whose whole layout comes from compiled XAML markup, built by the
 * constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile;
using AlviVel.Mobile.Controls;
using AlviVel.Mobile.Theme;
using Behaviors;

namespace AlviVel.Mobile.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InitialLoadingView : ContentView
	{
		public InitialLoadingView()
		{
            InitializeComponent();
        }
	}
}
