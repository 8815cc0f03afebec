/*
 * Permission step that waits for the Bluetooth permission; its quote fills the failure alert
 * message.
 */
using AlviVel.Mobile.UI.Services.Prerequisites;

namespace AlviVel.Mobile.UI.PageModels.Permissions
{
    public class BluetoothPermissionViewModel : PermissionsBasePageModel
    {
        protected override BluetoothPrerequisite Prerequisite => BluetoothPrerequisite.BluetoothPermission;
        protected override string AlertQuote => "enable bluetooth permission";
    }
}
