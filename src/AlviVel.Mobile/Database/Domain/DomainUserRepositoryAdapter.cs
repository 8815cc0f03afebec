/*
 * Gives read-only access to stored users as domain User objects by mapping IUserRepository records
 * with IMap. FindById returns Nothing for an unknown id, and Where loads every user through Get
 * before filtering the mapped objects in memory.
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
using AlviVel.Mobile.Services.Database.User;
using AlviVel.Maybe;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Interfaces.Storage.Async;

namespace AlviVel.Mobile.Database.Domain
{
	public class DomainUserRepositoryAdapter : IAsyncReadableRepository<Common.Domain.User>
	{
		private readonly IUserRepository _userRepository;
        private readonly IMap _mapper;

		public DomainUserRepositoryAdapter(IUserRepository userRepository, IMap mapper)
		{
			_userRepository = userRepository;
			_mapper = mapper;
		}

		public async Task<Maybe<Common.Domain.User>> FindById(Guid id)
		{
			var encapsulatedUser = await _userRepository.GetUserById(id);
			return encapsulatedUser != null ? MaybeConversions.ToMaybe(_mapper.MapTo<Common.Domain.User>(encapsulatedUser)) : Maybe<Common.Domain.User>.Nothing;
		}

		public async Task<IList<Common.Domain.User>> Where(Expression<Func<Common.Domain.User, bool>> predicate)
		{
			var encapsulatedUsers = await _userRepository.Get();
			// A null or empty result from Get returns a new empty list without compiling the
			// predicate.
			if (encapsulatedUsers == null || !encapsulatedUsers.Any())
			{
				return new List<Common.Domain.User>();
			}
			else
			{
				// Every user is mapped before the compiled predicate runs, so its cost grows with
				// the total number of stored users.
				return encapsulatedUsers.Select(u => _mapper.MapTo<Common.Domain.User>(u)).Where(predicate.Compile()).ToList();
			}
		}
	}
}
