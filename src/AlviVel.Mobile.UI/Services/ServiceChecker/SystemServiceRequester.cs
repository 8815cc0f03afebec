/*
 * Checks a device permission and asks the user for it only when it is not already granted. The
 * method returns true only when the final status is Granted. Errors are logged and reported as
 * false rather than thrown.
 */
using AlviVel.Common.Logging;
using AlviVel.Mobile.Utilities.Utilities;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Services.ServiceChecker
{
    public class SystemServiceRequester : ISystemServiceRequester
    {
        private readonly ILogger _logger;

        public SystemServiceRequester(ILogger logger)
        {
            _logger = logger;
        }

        public async Task<bool> RequestPermission(Permission permission)
        {
            try
            {
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);

                if (status != PermissionStatus.Granted)
                {
                    Dictionary<Permission, PermissionStatus> results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { permission });
                    // If the request results lack this permission, status keeps the non-granted
                    // value from the first check, so the method returns false.
                    if (results.ContainsKey(permission)) status = results[permission];
                }
                return status == PermissionStatus.Granted;
            }
            catch (Exception exc)
            {
                // After logging, control falls through to the false below, so a failure looks the
                // same as a refusal to callers.
                _logger.Log(LogLevel.Error, this, exc, $"Error whilst requesting permission ({permission})");
            }
            return false;
        }
    }
}
