/*
 * Code-behind for a XAML-compiled page whose generic base page class is typed on the live-tracking
 * turn-off page model.
 */
namespace AlviVel.Mobile.UI.Pages.Dogs.Location {
/// <inheritdoc />
[global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class TurnOffLiveTrackingPage : global::AlviVel.Mobile.UI.Pages.AlviVelBasePage<global::AlviVel.Mobile.UI.PageModels.Dogs.Location.TurnOffLiveTrackingPageModel> {
        /// <summary>
        /// Called when [initialize].
        /// </summary>
        public TurnOffLiveTrackingPage() {
            // Builds the page from its compiled XAML, so named XAML elements are usable only after
            // this call.
            this.InitializeComponent();
        }
    }
}
