/*
 * Maps a BluetoothPrerequisite value to a page model Type for that prerequisite.
 */
using System;

namespace AlviVel.Mobile.UI.Services.Prerequisites
{
    public interface IBluetoothPrerequisiteViewModelProvider
    {
        Type GetPageModelTypeForPrerequisite(BluetoothPrerequisite prerequisite);
    }
}
