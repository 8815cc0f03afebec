/*
 * Defines a Xamarin.Forms content view whose contents come entirely from its XAML markup, with no
 * added behavior.
 */
namespace AlviVel.Mobile.UI.Views.Monitor.FetchView {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class FetchContentView : global::Xamarin.Forms.ContentView {
        
        public FetchContentView() {
            // Builds the view's XAML-declared children, so named elements from the markup are only
            // usable after this call.
            this.InitializeComponent();
        }
    }
}
