/*
 * Binds each Bluetooth prerequisite to the ISystemServiceChecker method that tests it. The method
 * is returned as a delegate that ServiceCheckRunner invokes for each prerequisite in turn.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Mobile.UI.Services.ServiceChecker;

namespace AlviVel.Mobile.UI.Services.Prerequisites
{
    public class PrerequisiteCheckProvider : IPrerequisiteCheckProvider
    {
        private readonly Dictionary<BluetoothPrerequisite, Func<Task<bool>>> _prerequisiteToCheckDictionary;

        public PrerequisiteCheckProvider(ISystemServiceChecker systemServiceChecker)
        {
            var serviceChecker = systemServiceChecker;
            // The method groups become delegates bound to the injected checker, so each check runs
            // when it is invoked, not when this map is built.
            _prerequisiteToCheckDictionary =
                new Dictionary<BluetoothPrerequisite, Func<Task<bool>>>
                {
                    {BluetoothPrerequisite.BluetoothEnabled, serviceChecker.IsBluetoothEnabledAsync},
                    {BluetoothPrerequisite.BluetoothPermission, serviceChecker.CheckBluetoothPermissionGrantedAsync},
                    {BluetoothPrerequisite.LocationEnabled, serviceChecker.IsLocationEnabledAsync},
                    {BluetoothPrerequisite.LocationPermission, serviceChecker.CheckLocationPermissionGrantedAsync},
                };
        }

        public Func<Task<bool>> GetCheck(BluetoothPrerequisite prerequisite)
        {
            // A prerequisite with no entry throws KeyNotFoundException.
            return _prerequisiteToCheckDictionary[prerequisite];
        }
    }
}
