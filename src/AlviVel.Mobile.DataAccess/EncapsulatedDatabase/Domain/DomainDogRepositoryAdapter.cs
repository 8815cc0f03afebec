/*
 * Provides read-only access to dogs as domain Dog objects by loading model dogs from
 * IDogRepository and mapping each one with IMap. FindById yields Nothing when the repository
 * returns null. Where loads all dogs, maps them and applies the compiled predicate in memory.
 */
using System;
using System.Collections.Generic;
using AlviVel.Common.Domain;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Interfaces.Storage.Async;
using AlviVel.Mobile.DataAccess.Database.Dog;
using AlviVel.Maybe;

namespace AlviVel.Mobile.DataAccess.EncapsulatedDatabase.Domain
{
    public class DomainDogRepositoryAdapter : IAsyncReadableRepository<Common.Domain.Dog>
    {
        private readonly IDogRepository _dogRepository;
        private readonly IMap _mapper;

        public DomainDogRepositoryAdapter(IDogRepository dogRepository, IMap mapper)
        {
            _dogRepository = dogRepository;
            _mapper = mapper;
        }

        public async Task<Maybe<Common.Domain.Dog>> FindById(Guid id)
        {
            var dog = await _dogRepository.GetDogById(id);

            return dog != null ? _mapper.MapTo<Common.Domain.Dog>(dog).ToMaybe() : Maybe<Common.Domain.Dog>.Nothing;
        }

        public async Task<IList<Common.Domain.Dog>> Where(Expression<Func<Common.Domain.Dog, bool>> predicate)
        {
            var dogModels = await _dogRepository.GetDogs();

            // A null or empty result from the repository yields an empty list rather than null, so
            // callers can always enumerate the return value.
            if (dogModels == null || !dogModels.Any())
            {
                return new List<Common.Domain.Dog>();
            }

            var result = dogModels
                .Select(d => _mapper.MapTo<Common.Domain.Dog>(d))
                .Where(predicate.Compile())
                .ToList();
            
            return result;
        }
    }
}
