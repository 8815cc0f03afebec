/*
 * Repository for dog breeds: lookup by id, an insert-or-update that reports success as a bool, a
 * drop-and-insert that returns the new list, and deletion of all breeds.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.Services.Database.DogBreed
{
    public interface IDogBreedRepository : IBaseRepository<Models.DogBreed>
    {
        Task<Models.DogBreed> GetBreedById(Guid dogBreedId);

        Task<bool> InsertOrUpdateBreeds(List<Models.DogBreed> dogBreeds);

        Task<List<Models.DogBreed>> DropAndInsertBreeds(List<Models.DogBreed> dogBreeds);

        Task DeleteAllBreeds();

    }
}
