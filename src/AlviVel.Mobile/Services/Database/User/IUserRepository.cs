/*
 * Repository for users keyed by Guid: lookup, an insert-or-update that returns the stored user,
 * and deletion by id.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.Services.Database.User
{
    public interface IUserRepository : IBaseRepository<Models.User>
    {
        Task<Models.User> GetUserById(Guid userId);

        Task<Models.User> InsertOrUpdateUser(Models.User user);

        Task DeleteUserById(Guid userId);
    }
}
