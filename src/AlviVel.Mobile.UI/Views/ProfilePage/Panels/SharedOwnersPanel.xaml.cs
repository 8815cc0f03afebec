/*
 * Code-behind for a compiled XAML content view that adds no behavior beyond loading its markup.
 */
namespace AlviVel.Mobile.UI.Views.ProfilePage.Panels
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    using AlviVel.Mobile.UI.Extensions;

    using AlviVel.Mobile.UI.ViewModels.ProfilePage.Panels;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SharedOwnersPanel : ContentView
    {
        public SharedOwnersPanel()
        {
            // Creates the elements declared in the markup.
            InitializeComponent();
        }
    }
}
