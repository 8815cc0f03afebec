/*
 * Matches the mobile dog facade member for member, but uses AlviVel.Common.Domain.Dog in place of
 * the mobile model. The only other change is that the local lookup by monitor address returns
 * Maybe<Dog>, which callers must unwrap. Its events still use DogsFetchedEventArgs, whose list
 * holds the mobile Dog type rather than the domain one.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Maybe;
using AlviVel.Mobile.Utilities.ResultTypes;

namespace AlviVel.Mobile.Interfaces.Facades
{
    public interface IDomainDogFacade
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
        Task<Maybe<Dog>> GetDogForMonitorFromLocal(string ieeeAddress);
        Task<Dog> GetDogForMonitorFromRemote(string ieeeAddress);
        Task<Dog> GetDogForMonitorFromLocal(Guid monitorId);
        Task<Dog> GetDogForMonitorFromRemote(Guid monitorId);
        Task<ResultOrDefault<Dog>> SaveDog(Dog dog);
    }
}
