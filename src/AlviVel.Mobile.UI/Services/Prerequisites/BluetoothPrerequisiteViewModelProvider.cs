/*
 * Maps each Bluetooth prerequisite to the page model type whose page BluetoothPrerequisiteActioner
 * shows when that prerequisite is unmet.
 */
using System;
using System.Collections.Generic;
using AlviVel.Mobile.UI.PageModels.Permissions;

namespace AlviVel.Mobile.UI.Services.Prerequisites
{
    public class BluetoothPrerequisiteViewModelProvider : IBluetoothPrerequisiteViewModelProvider
    {
        private readonly
            Dictionary<BluetoothPrerequisite, Type>
            _prerequisiteToTypeDictionary =
                new Dictionary<BluetoothPrerequisite, Type>(){
                    {BluetoothPrerequisite.BluetoothEnabled, typeof(BluetoothEnabledViewModel)},
                    {BluetoothPrerequisite.BluetoothPermission, typeof(BluetoothPermissionViewModel)},
                    {BluetoothPrerequisite.LocationEnabled, typeof(LocationEnabledViewModel)},
                    {BluetoothPrerequisite.LocationPermission, typeof(LocationPermissionViewModel)}};

        public Type GetPageModelTypeForPrerequisite(BluetoothPrerequisite prerequisite)
        {
            // The indexer throws KeyNotFoundException for a prerequisite with no entry, so every
            // value the check runner can report needs a mapping here.
            return _prerequisiteToTypeDictionary[prerequisite];
        }
    }
}
