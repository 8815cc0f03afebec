/*
 * Code-behind for a XAML content view whose markup is compiled at build time.
 */
namespace AlviVel.Mobile.UI.Views.ProfilePage.Panels
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PackVisibilityPanel : ContentView
    {
        public PackVisibilityPanel()
        {
            // Builds the controls declared in the XAML; named elements stay null until this call.
            this.InitializeComponent();
        }
    }
}
