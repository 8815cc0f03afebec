/*
 * A Xamarin.Forms content view whose content comes entirely from its XAML markup.
 */
namespace AlviVel.Mobile.UI.Views.Life {
    public partial class UnsupportedLocationView : global::Xamarin.Forms.ContentView {
        public UnsupportedLocationView() {
            // Builds the children defined in the XAML; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
