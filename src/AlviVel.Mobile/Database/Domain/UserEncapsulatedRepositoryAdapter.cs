/*
 * Presents the stored Mobile.Models.User records as UserBasic values, mapping them with IMap.
 * FindById looks up one user and returns Nothing when none is found. The Where overload that takes
 * a UserBasic predicate loads every user through Get, maps each one, and filters the results in
 * memory. The remaining members, Add, Delete, Update and the Where overload that takes a
 * Mobile.Models.User predicate, throw NotImplementedException.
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
using AlviVel.Mobile.Services.Database.User;
using AlviVel.Maybe;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Interfaces.Storage.Async;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.Database.Domain
{
	public class UserEncapsulatedRepositoryAdapter : IAsyncEncapsulatedRepository<UserBasic, Mobile.Models.User>
	{
		private readonly IUserRepository _userRepository;
        private readonly IMap _mapper;

		public UserEncapsulatedRepositoryAdapter(IUserRepository userRepository, IMap mapper)
		{
			_userRepository = userRepository;
			_mapper = mapper;
		}
		public async Task<Maybe<UserBasic>> FindById(Guid id)
		{
			var encapsulatedUser = await _userRepository.GetUserById(id);
			// A null from GetUserById becomes Maybe.Nothing, so the mapper never sees null.
			return encapsulatedUser == null ? Maybe<UserBasic>.Nothing : MaybeConversions.ToMaybe(_mapper.MapTo<UserBasic>(encapsulatedUser));
		}

		public Task Add(UserBasic data)
		{
			throw new NotImplementedException("Currently only FindById is used by the SDK");
		}

		public Task Delete(UserBasic data)
		{
			throw new NotImplementedException("Currently only FindById is used by the SDK");
		}

		public Task Update(UserBasic newData)
		{
			throw new NotImplementedException("Currently only FindById is used by the SDK");
		}

		public Task<IList<UserBasic>> Where(Expression<Func<Mobile.Models.User, bool>> predicate)
		{
			throw new NotImplementedException("Currently only FindById is used by the SDK");
		}

		/// <summary>
		/// The predicate runs on the mapped UserBasic values in memory after loading every user.
		/// </summary>
		public async Task<IList<UserBasic>> Where(Expression<Func<UserBasic, bool>> predicate)
		{
			var encapsulatedUsers = await _userRepository.Get();
			// The mapping is lazy, so it runs during ToList below, and a null predicate returns
			// every mapped user.
			var users = encapsulatedUsers.Select(u => _mapper.MapTo<UserBasic>(u));
			return (predicate == null ? users : users.Where(predicate.Compile())).ToList();
		}
	}
}
