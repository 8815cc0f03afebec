/*
 * A Xamarin.Forms content view whose layout comes entirely from its paired XAML.
 */
namespace AlviVel.Mobile.UI.Views.Food.CalculationInfo {
    
    
    public partial class PeekingPatchView : global::Xamarin.Forms.ContentView {
        
        public PeekingPatchView() {
            // Loads the XAML-declared children; without this call the view stays empty.
            this.InitializeComponent();
        }
    }
}
