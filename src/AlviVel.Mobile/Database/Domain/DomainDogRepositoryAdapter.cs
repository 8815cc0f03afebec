/*
 * Gives read-only access to stored dogs as domain Dog objects by mapping IDogRepository records
 * with IMap. FindById returns Nothing for an unknown id, and Where loads every dog before
 * filtering in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Legacy.Domain;
using AlviVel.Mobile.Models.Extensions;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.Database.Dog;
using AlviVel.Maybe;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Interfaces.Storage.Async;

namespace AlviVel.Mobile.Database.Domain
{
	public class DomainDogRepositoryAdapter : IAsyncReadableRepository<Dog>
	{
		private readonly IDogRepository _dogRepository;
		private readonly IMap _mapper;

		public DomainDogRepositoryAdapter(IDogRepository dogRepository, IMap mapper)
		{
			_dogRepository = dogRepository;
			_mapper = mapper;
		}
		public async Task<Maybe<Dog>> FindById(Guid id)
		{
			var encapsulatedDog = await _dogRepository.GetDogById(id);
			return encapsulatedDog != null ? MaybeConversions.ToMaybe(_mapper.MapTo<Dog>(encapsulatedDog)) : Maybe<Dog>.Nothing;
		}

		public async Task<IList<Dog>> Where(Expression<Func<Dog, bool>> predicate)
		{
			var encapsulatedDogs = await _dogRepository.GetDogs();
			// With no stored dogs, a new empty list comes back, and the predicate is never
			// compiled or run.
			if (encapsulatedDogs == null || !encapsulatedDogs.Any())
			{
				return new List<Dog>();
			}
			else
			{
				// Each record is mapped to Dog first, so the predicate is tested against the
				// mapped Dog objects.
				return encapsulatedDogs.Select(d => _mapper.MapTo<Dog>(d)).Where(predicate.Compile()).ToList();
			}
		}
	}
}
