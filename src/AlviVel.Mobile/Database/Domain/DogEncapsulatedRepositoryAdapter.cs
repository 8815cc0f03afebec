/*
 * Presents the dog store, which holds Mobile.Models.Dog records, as a repository of DogBasic
 * values, using IMap to convert in each direction. Reads load records from IDogRepository and map
 * each one to DogBasic. Writes map the DogBasic to a stored model and pass it, together with the
 * repository, to a callback inside PerformDbAction. Both Where overloads load every dog and filter
 * in memory. One filters the stored models before mapping them, and the other filters after
 * mapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using AlviVel.Common.Basic;
using AlviVel.Common.Legacy.Domain;
using AlviVel.Mobile.Models.Extensions;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.Database.Dog;
using AlviVel.Maybe;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Interfaces.Storage.Async;

namespace AlviVel.Mobile.Database.Domain
{
    public class DogEncapsulatedRepositoryAdapter : IAsyncEncapsulatedRepository<DogBasic, Mobile.Models.Dog>
    {
        private readonly IDogRepository _dogRepository;
        private readonly IMap _mapper;

        public DogEncapsulatedRepositoryAdapter(IDogRepository dogRepository, IMap mapper)
        {
            _dogRepository = dogRepository;
            _mapper = mapper;
        }
        public async Task<Maybe<DogBasic>> FindById(Guid id)
        {
            var encapsulatedDog = await _dogRepository.GetDogById(id);
            // A missing dog becomes Maybe.Nothing instead of being passed to the mapper as null.
            return encapsulatedDog == null ? Maybe<DogBasic>.Nothing : MaybeConversions.ToMaybe(_mapper.MapTo<DogBasic>(encapsulatedDog));
        }

		public async Task Add(DogBasic data)
		{
			// The callback receives the mapped model as m and the dog repository, seen as
			// IBaseRepository, as r. Add, Delete and Update differ only in the repository call
			// they make.
			await PerformDbAction(data, async (m, r) => await r.Insert(m));
		}

		public async Task Delete(DogBasic data)
		{
			await PerformDbAction(data, async (m, r) => await r.Delete(m));
		}

		public async Task Update(DogBasic newData)
		{
			await PerformDbAction(newData, async (m, r) => await r.Update(m));
		}

		public async Task<IList<DogBasic>> Where(Expression<Func<Mobile.Models.Dog, bool>> predicate)
		{
			var encapsulatedDogsList = await _dogRepository.GetDogs();
			// A null predicate returns every dog. Otherwise the expression is compiled to a
			// delegate and run over the loaded records, not turned into a database query.
			var filteredDogsList = predicate == null
				? encapsulatedDogsList
				: encapsulatedDogsList.Where(predicate.Compile());
			return filteredDogsList.Select(f => _mapper.MapTo<DogBasic>(f)).ToList();
		}

		/// <summary>
		/// The predicate runs on the mapped DogBasic values in memory after loading every dog.
		/// </summary>
		public async Task<IList<DogBasic>> Where(Expression<Func<DogBasic, bool>> predicate)
		{
			var encapsulatedDogsList = await _dogRepository.GetDogs();
			// Select is lazy, so each dog is mapped once while ToList below enumerates it, and the
			// predicate then sees the mapped DogBasic.
			var domainDogsList = encapsulatedDogsList.Select(f => _mapper.MapTo<DogBasic>(f));
			return (predicate == null ? domainDogsList : domainDogsList.Where(predicate.Compile())).ToList();
		}

		private async Task PerformDbAction(
			DogBasic data,
			Func<Mobile.Models.Dog, IBaseRepository<Mobile.Models.Dog>,
			Task> action)
		{
			var encapsulatedDog = _mapper.MapTo<Mobile.Models.Dog>(data);
			await action(encapsulatedDog, _dogRepository);
		}
	}
}
