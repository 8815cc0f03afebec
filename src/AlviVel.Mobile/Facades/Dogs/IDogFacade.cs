/*
 * Dog access split by source, either local, remote or combined, plus saving through
 * ResultOrDefault. Fetch results are published both as a standard EventHandler event and as a
 * one-argument delegate event, so subscribers can use either form.
 */
using AlviVel.Mobile.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using AlviVel.Mobile.ResultTypes;

namespace AlviVel.Mobile.Facades.Dogs
{
    public delegate void DogsFetchedEventHandler(DogsFetchedEventArgs e);

    public interface IDogFacade
    {
        event EventHandler<DogsFetchedEventArgs> DogsFetched;
        event DogsFetchedEventHandler DogsFetchedDelegateHandler;

        void Fetch(CancellationTokenSource cts = null);

        Task<List<Dog>> Get();

        Task<List<Dog>> GetFromLocal();

        Task<Dog> GetDogByIdFromLocal(Guid dogId);

        Task<List<Dog>> GetAndStoreFromRemote();

        Task<Dog> GetDogForMonitorIdFromLocal(Guid monitorId);
        Task<Dog> GetDogForMonitorFromLocal(string ieeeAddress);
        /// <summary>
        /// Monitor lookups take either a Guid monitor id or the monitor's IEEE address string, and
        /// each comes in a local and a remote form.
        /// </summary>
        Task<Dog> GetDogForMonitorFromRemote(string ieeeAddress);
        Task<Dog> GetDogForMonitorFromLocal(Guid monitorId);
        Task<Dog> GetDogForMonitorFromRemote(Guid monitorId);
        
        Task<ResultOrDefault<Dog>> SaveDog(Dog dog);
    }
}
