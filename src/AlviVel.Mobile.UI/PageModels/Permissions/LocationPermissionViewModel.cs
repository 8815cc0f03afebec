/*
 * Permission step for the location permission. On appearing it asks the system for the location
 * permission. If the request returns true, it runs the shared Confirm check, which either closes
 * the modal, stays on this step or moves on to the next unmet prerequisite.
 */
using Plugin.Permissions.Abstractions;
using AlviVel.Mobile.UI.Services.Prerequisites;

namespace AlviVel.Mobile.UI.PageModels.Permissions
{
    public class LocationPermissionViewModel : PermissionsBasePageModel
    {
        protected override BluetoothPrerequisite Prerequisite => BluetoothPrerequisite.LocationPermission;
        protected override string AlertQuote => "enable location permission";

        public override async void OnAppearing()
        {
            base.OnAppearing();
            bool result = await SystemServiceRequester.RequestPermission(Permission.Location);
            if(result)
            {
                await Confirm();
            }
        }
    }
}
