/*
 * Code-behind that loads a compiled XAML layout into a content view.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.ProfilePage.DateOfBirth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SeniorView : ContentView
	{
        public SeniorView ()
		{
			// Without this call, the XAML-declared content is never created.
			InitializeComponent ();
		}
    }
}
