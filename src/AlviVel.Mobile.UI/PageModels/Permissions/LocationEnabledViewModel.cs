/*
 * Permission step that waits for location to be turned on; its quote fills the failure alert
 * message.
 */
using AlviVel.Mobile.UI.Services.Prerequisites;

namespace AlviVel.Mobile.UI.PageModels.Permissions
{
    public class LocationEnabledViewModel : PermissionsBasePageModel
    {
        protected override BluetoothPrerequisite Prerequisite => BluetoothPrerequisite.LocationEnabled;
        protected override string AlertQuote => "turn on location";
    }
}
