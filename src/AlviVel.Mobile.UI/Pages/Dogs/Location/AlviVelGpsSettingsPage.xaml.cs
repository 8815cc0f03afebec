using AlviVel.Mobile.UI.PageModels.Dogs.Location;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Views.Library.Navigation;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Location
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlviVelGpsSettingsPage : AlviVelBasePage<AlviVelGpsSettingsPageModel>
    {
        /// <summary>
        /// Builds the compiled XAML view; its bindings are type-checked against
        /// AlviVelGpsSettingsPageModel at build time.
        /// </summary>
        public AlviVelGpsSettingsPage() => InitializeComponent();
    }
}
