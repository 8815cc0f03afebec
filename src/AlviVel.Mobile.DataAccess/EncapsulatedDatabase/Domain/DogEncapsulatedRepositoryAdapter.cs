/*
 * Exposes stored dogs as an encapsulated repository of DogBasic values over the Dog model. Every
 * read fetches model dogs from IDogRepository and maps them with IMap, and every write maps the
 * DogBasic to a Dog before handing it to the repository. Both Where overloads load all dogs and
 * filter in memory with the compiled predicate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using AlviVel.Common.Basic;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Interfaces.Storage.Async;
using AlviVel.Mobile.DataAccess.Database.Dog;
using AlviVel.Mobile.Models;
using AlviVel.Maybe;

namespace AlviVel.Mobile.DataAccess.EncapsulatedDatabase.Domain
{
    public class
        DogEncapsulatedRepositoryAdapter : IAsyncEncapsulatedRepository<DogBasic,
            Dog>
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
            var modelDog = await _dogRepository.GetDogById(id);

            if (modelDog == null)
            {
                return Maybe<DogBasic>.Nothing;
            }

            var basic = _mapper.MapTo<DogBasic>(modelDog);
            return basic.ToMaybe();
        }

        public async Task Add(DogBasic data)
        {
            await PerformDbAction(data, (m, r) => r.Insert(m));
        }

        public async Task Delete(DogBasic data)
        {
            await PerformDbAction(data, (m, r) => r.Delete(m));
        }

        public async Task Update(DogBasic newData)
        {
            await PerformDbAction(newData, (m, r) => r.Update(m));
        }

        /// <summary>
        /// This overload filters on the stored Dog model before mapping, so only matching dogs are
        /// converted.
        /// </summary>
        public async Task<IList<DogBasic>> Where(Expression<Func<Dog, bool>> predicate)
        {
            var found = await _dogRepository.GetDogs();

            return found.Where(predicate.Compile()).Select(f => _mapper.MapTo<DogBasic>(f)).ToList();
        }

        /// <summary>
        /// This overload maps every dog to DogBasic first and then filters, so the predicate sees
        /// mapped values.
        /// </summary>
        public async Task<IList<DogBasic>> Where(Expression<Func<DogBasic, bool>> predicate)
        {
            var found = await _dogRepository.GetDogs();

            return found.Select(f => _mapper.MapTo<DogBasic>(f)).Where(predicate.Compile()).ToList();
        }

        /// <summary>
        /// Shared by Add, Delete and Update; the repository is passed as
        /// IBaseRepository&lt;Dog&gt;, so each caller only supplies the insert, delete or update
        /// call.
        /// </summary>
        private async Task PerformDbAction(DogBasic data, Func<Dog,
            Database.IBaseRepository<Dog>, Task> action)
        {
            var model = _mapper.MapTo<Dog>(data);
            await action(model, _dogRepository);
        }
    }
}
