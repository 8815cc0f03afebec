/*
 * Returns, per prerequisite, an async check delegate that yields a bool.
 */
using System;
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Services.Prerequisites
{
    public interface IPrerequisiteCheckProvider
    {
        Func<Task<bool>> GetCheck(BluetoothPrerequisite prerequisite);
    }
}
