/*
 * Sends the hardware back button to the page model's Cancel instead of letting it navigate back.
 */
using AlviVel.Mobile.UI.PageModels.Monitor.Pair.Bluetooth;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.Pages.Monitor.Pair.Bluetooth
{
    public partial class BluetoothPairPage
    : OrangeNavWhiteContentBasePage<BluetoothPairPageModel>
    {
        public BluetoothPairPage()
        {
            this.InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            this.ExecuteOnPageModel(pm => pm.Cancel());
            // Returning true marks the back press as handled, so the platform does not pop this
            // page itself.
            return true;
        }
    }
}
