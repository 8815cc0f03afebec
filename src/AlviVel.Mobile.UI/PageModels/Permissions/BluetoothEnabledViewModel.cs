/*
 * Permission step that waits for Bluetooth to be turned on; its quote fills the failure alert
 * message.
 */
using AlviVel.Mobile.UI.Services.Prerequisites;

namespace AlviVel.Mobile.UI.PageModels.Permissions
{
    public class BluetoothEnabledViewModel : PermissionsBasePageModel
    {
        protected override BluetoothPrerequisite Prerequisite => BluetoothPrerequisite.BluetoothEnabled;
        protected override string AlertQuote => "turn on bluetooth";
    }
}
