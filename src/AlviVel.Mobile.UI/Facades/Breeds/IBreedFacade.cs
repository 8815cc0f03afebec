/*
 * Declares breed access: Fetch returns void and takes an optional CancellationTokenSource, while
 * Get, ClearThenGet and BreedsMatchingAsync return tasks of DogBreed lists.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.UI.Facades.Breeds
{
    public interface IBreedFacade
    {
        void Fetch(CancellationTokenSource cts = null);
        Task<IList<DogBreed>> Get();
        Task<IList<DogBreed>> ClearThenGet();
        Task<IList<DogBreed>> BreedsMatchingAsync(Func<DogBreed, bool> predicate);
        /// <summary>
        /// Synchronous twin of BreedsMatchingAsync, taking the same kind of predicate.
        /// </summary>
        IList<DogBreed> BreedsMatching(Func<DogBreed, bool> predicate);
        bool HasDogBreedsStored();

        bool FallbackBreedsOnly { get; }
        void Clear();
    }
}
