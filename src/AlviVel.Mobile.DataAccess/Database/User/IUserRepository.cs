/*
 * User storage contract adding get, insert-or-update and delete by user id.
 */
using AlviVel.Mobile.Models;
using System;
using System.Threading.Tasks;

namespace AlviVel.Mobile.DataAccess.Database.User
{
	public interface IUserRepository : IBaseRepository<Models.User>
	{
		Task<Models.User> GetUserById(Guid userId);
		Task<Models.User> InsertOrUpdateUser(Models.User user);
		Task DeleteUserById(Guid userId);
	}
}
