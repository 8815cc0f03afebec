/*
 * Exposes stored users as domain User objects, mapping each one with IMap. FindById wraps a
 * missing user as Maybe.Nothing rather than null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Interfaces.Storage.Async;
using AlviVel.Maybe;
using AlviVel.Mobile.DataAccess.Database.User;

namespace AlviVel.Mobile.DataAccess.EncapsulatedDatabase.Domain
{
    public class DomainUserRepositoryAdapter : IAsyncReadableRepository<User>,
            IAsyncSpecifiedIdReadableRepository<Guid, User>
    {
        private readonly IUserRepository _userRepository;
        private readonly IMap _mapper;
        public DomainUserRepositoryAdapter(IUserRepository userRepository, IMap mapper)
        {
            _userRepository = userRepository;
            _mapper = mapper;
        }

        public async Task<Maybe<User>> FindById(Guid id)
        {
            var user = await _userRepository.GetUserById(id);
            return user != null ? _mapper.MapTo<User>(user).ToMaybe() : Maybe<User>.Nothing;
        }

        public async Task<IList<User>> Where(Expression<Func<User, bool>> predicate)
        {
            var userModels = await _userRepository.Get();
            // Covers both a null result and an empty table, returning an empty list.
            if (userModels == null || !userModels.Any())
            {
                return new List<User>();
            }

            // Every stored user is loaded and mapped first, and then the compiled predicate
            // filters them in memory, so its cost grows with the size of the whole table.
            return userModels.Select(u => _mapper.MapTo<User>(u)).Where(predicate.Compile()).ToList();
        }
    }
}
