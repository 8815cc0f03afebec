/*
 * Compiled XAML view whose BottomPanelColor wraps a bindable property, so bindings and styles can
 * set it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Life
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class JoinNowView : ContentView
	{
		public JoinNowView()
		{
			InitializeComponent();
		}

		public Color BottomPanelColor
		{
			// Reads the bindable property's current value, which may come from a binding or style.
			get => (Color) GetValue(BottomPanelColorProperty);
			set => SetValue(BottomPanelColorProperty, value);
		}
	}
}
