namespace AlviVel.Mobile.UI.Views {
    public partial class AttachMonitorView : global::Xamarin.Forms.ContentView {
        
        public AttachMonitorView() {
            InitializeComponent();
        }
    }
}
