/*
 * Every method returns ResultOrDefault<User>. The remote variants are named to also store the user
 * locally, and one remote get takes no user id.
 */
using AlviVel.Mobile.Models;
using System;
using System.Threading.Tasks;
using AlviVel.Mobile.ResultTypes;

namespace AlviVel.Mobile.Facades.User
{
    public interface IUserFacade
    {
        Task<ResultOrDefault<Models.User>> SaveRemoteAndStoreLocal(Models.User user);
        Task<ResultOrDefault<Models.User>> GetFromRemoteAndStoreLocal();
        Task<ResultOrDefault<Models.User>> GetFromRemoteAndStoreLocal(Guid userId);
        Task<ResultOrDefault<Models.User>> GetFromLocal(Guid userId);
    }
}
