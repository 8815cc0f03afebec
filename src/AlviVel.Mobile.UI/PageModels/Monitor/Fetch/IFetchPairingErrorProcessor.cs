/*
 * Declares async handling of a FetchError for a dog, given a callback that takes two strings and
 * an IeeeAddress and returns a Task.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Support;
using AlviVel.Mobile.Monitor.Fetching;

namespace AlviVel.Mobile.UI.PageModels.Monitor.Fetch
{
    public interface IFetchPairingErrorProcessor
    {
        Task ProcessFetchError(
            FetchError error,
            Func<string, string, IeeeAddress, Task> promptUserToForcePair,
            Dog dog);
    }
}
