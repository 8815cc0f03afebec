/*
 * Contract receiving an async action delegate through PerformAction, which is itself awaitable.
 */
using System;
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Services.Prerequisites
{
    public interface IBluetoothPrerequisiteActioner
    {
        Task PerformAction(Func<Task> action);

    }
}
