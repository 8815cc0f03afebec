/*
 * Code-behind for a Xamarin.Forms view whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.ProfilePage.DateOfBirth {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AdultView : ContentView {
        /// <summary>
        /// Builds the XAML-defined content; without it the view stays empty.
        /// </summary>
        public AdultView() => this.InitializeComponent();
    }
}
