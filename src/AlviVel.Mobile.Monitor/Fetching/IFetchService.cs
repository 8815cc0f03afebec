/*
 * Public entry point for fetching. Fetch reports progress, can target one dog, and returns a dog
 * Id or a FetchError; Cancel requests that fetching stop.
 */
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Maybe;
using AlviVel.Mobile.Monitor.Result;
using AlviVel.Mobile.Monitor.Status;

namespace AlviVel.Mobile.Monitor.Fetching
{
    public interface IFetchService
    {
        /// <summary>
        /// Fetches
        /// </summary>
        /// <returns>The fetched results <see cref="Task"/></returns>
        Task<MonitorResult<Id<Dog>, FetchError>> Fetch(IStatusUpdater statusUpdater, Maybe<Id<Dog>> target);

        void Cancel();
    }
}
