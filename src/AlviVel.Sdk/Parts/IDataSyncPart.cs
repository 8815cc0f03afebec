/*
 * Contract for synchronising dog data: whole-set syncs report through an IAsyncResult callback and
 * can take an optional interrupt source, while per-dog occurrence syncs return a Result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Basic;
using AlviVel.Common.Domain;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Storage.LiteDB;
using AlviVel.Maybe;
using AlviVel.Mobile.Client.Interrupts;
using AlviVel.Sdk.Parts.Deprecated;

namespace AlviVel.Sdk.Parts
{
    public interface IDataSyncPart : IValvoLiodkPart
    {
        /// <summary>
        /// The keys select which LiteDB connections' local data is cleared.
        /// </summary>
        void ClearLocalData(List<LiteDbConnectionKey> keys);
        Task ForcePush();
        Task StartForcedSyncronisationOfDogs(Action<IAsyncResult> callback, Maybe<IDogChangingSourceOfInterrupt> interrupt);
        Task StartSynchroniseAllDogs(Action<IAsyncResult> callback, Maybe<IDogChangingSourceOfInterrupt> interrupt);
        Task StartSynchroniseAllDogs(Action<IAsyncResult> callback);
        Task<Result> SynchroniseDogFetchOccurrences(Dog dog);
        Task<Result> SynchroniseDogAffiliationOccurrences(Dog dog);
        Task<Result> SynchroniseDogOccurrences(Dog dog, bool force = false);
        Task<Result> SynchroniseDogOccurrences(DogBasic dog, bool force = false);
        /// <summary>
        /// The inner form takes the sync step as a delegate over user, basic dog, optional callback
        /// and force flag.
        /// </summary>
        Task<Result> SynchroniseDogOccurrencesInner(Dog dog, Func<User, DogBasic, Maybe<AsyncCallback>, bool, Task> func, bool force = false);
    }
}
