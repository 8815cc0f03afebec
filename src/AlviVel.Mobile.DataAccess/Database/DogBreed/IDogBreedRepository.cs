/*
 * Breed storage contract adding lookup by id, a bulk insert-or-update returning a bool,
 * drop-and-reinsert, and deleting every breed.
 */
using AlviVel.Mobile.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AlviVel.Mobile.DataAccess.Database.DogBreed
{
	public interface IDogBreedRepository : IBaseRepository<Models.DogBreed>
	{
		Task<Models.DogBreed> GetBreedById(Guid dogBreedId);

		Task<bool> InsertOrUpdateBreeds(List<Models.DogBreed> dogBreeds);

		Task<List<Models.DogBreed>> DropAndInsertBreeds(List<Models.DogBreed> dogBreeds);

		Task DeleteAllBreeds();
	}
}
