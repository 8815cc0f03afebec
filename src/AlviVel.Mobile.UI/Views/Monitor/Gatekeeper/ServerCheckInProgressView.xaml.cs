/*
 * Builds a gatekeeper content view whose constructor only loads its XAML-defined layout.
 */
namespace AlviVel.Mobile.UI.Views.Monitor.Gatekeeper {
    public partial class ServerCheckInProgressView : GatekeeperContentView {
        public ServerCheckInProgressView() {
            this.InitializeComponent();
        }
    }
}
