/*
 * Code-behind for a XAML-defined view whose markup is compiled at build time and holds no logic.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.ProfilePage.Panels {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MonitorPanel : ContentView {

        /// <summary>
        /// Loads the view's XAML content so its declared controls exist once construction returns.
        /// </summary>
        public MonitorPanel() => InitializeComponent();

    }

}
