/*
 * Contract for getting mobile-model dogs. Fetch and FetchDogs start retrieval, and two events
 * carry DogsFetchedEventArgs to listeners: a standard EventHandler and a delegate with no sender.
 * Reads are split by source, local or remote, and by key, which is a dog id, a monitor id or a
 * monitor address. FetchDogs and GetAndStoreFromRemote return Maybe, so an absent list is
 * explicit, and SaveDog returns ResultOrDefault.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Maybe;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Utilities.ResultTypes;

namespace AlviVel.Mobile.Interfaces.Facades
{
    public interface IDogFacade
    {
        event EventHandler<DogsFetchedEventArgs> DogsFetched;
        event DogsFetchedEventHandler DogsFetchedDelegateHandler;
        Task Fetch(CancellationTokenSource cts = null);
        Task<Maybe<List<Dog>>> FetchDogs(int numberOfSecondsForTimeout);
        Task<List<Dog>> Get();
        Task<List<Dog>> GetFromLocal();
        Task<Dog> GetDogByIdFromLocal(Guid dogId);
        Task<Maybe<List<Dog>>> GetAndStoreFromRemote();
        Task<Dog> GetDogForMonitorIdFromLocal(Guid monitorId);
        Task<Dog> GetDogForMonitorFromLocal(string ieeeAddress);
        Task<Dog> GetDogForMonitorFromRemote(string ieeeAddress);
        Task<Dog> GetDogForMonitorFromLocal(Guid monitorId);
        Task<Dog> GetDogForMonitorFromRemote(Guid monitorId);
        Task<ResultOrDefault<Dog>> SaveDog(Dog dog);
    }
}
