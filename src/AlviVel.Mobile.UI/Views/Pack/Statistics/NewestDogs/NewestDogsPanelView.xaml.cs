/*
 * Code-behind for a compiled XAML content view that adds no logic beyond loading its markup.
 */
using AlviVel.Mobile.UI.PageModels.Pack.Statistics.Panels.NewestDogs;
using AlviVel.Mobile.UI.Services.State;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Pack.Statistics.NewestDogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewestDogsPanelView : ContentView
    {
        /// <summary>
        /// Builds the visual tree from the XAML; without this call the view shows nothing.
        /// </summary>
        public NewestDogsPanelView() => InitializeComponent();
    }
}
