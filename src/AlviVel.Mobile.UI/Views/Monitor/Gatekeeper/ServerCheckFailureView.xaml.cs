/*
 * Code-behind for a GatekeeperContentView subclass whose layout is declared in XAML.
 */
namespace AlviVel.Mobile.UI.Views.Monitor.Gatekeeper
{
    public partial class ServerCheckFailureView : GatekeeperContentView
    {
        /// <summary>
        /// InitializeComponent builds the controls declared in the matching XAML.
        /// </summary>
        public ServerCheckFailureView() => InitializeComponent();
    }
}
