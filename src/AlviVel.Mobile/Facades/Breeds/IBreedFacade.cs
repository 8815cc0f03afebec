/*
 * Breed-list access with a Fetch that takes an optional CancellationTokenSource, async and sync
 * predicate lookups, and clearing. FallbackBreedsOnly tells callers whether the stored breeds are
 * only the fallback set.
 */
using AlviVel.Mobile.Models;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Facades.Breeds
{
    public interface IBreedFacade
    {
        void Fetch(CancellationTokenSource cts = null);
        Task<IList<DogBreed>> Get();
        Task<IList<DogBreed>> ClearThenGet();
        Task<IList<DogBreed>> BreedsMatchingAsync(Func<DogBreed, bool> predicate);
        IList<DogBreed> BreedsMatching(Func<DogBreed, bool> predicate);
        bool HasDogBreedsStored();
        bool FallbackBreedsOnly { get; } 
        void Clear();
    }
}
