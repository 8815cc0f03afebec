/*
 * Declares user save and load calls, each returning a Task of ResultOrDefault of a user.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Utilities.ResultTypes;

namespace AlviVel.Mobile.UI.Facades.User
{
    public interface IUserFacade
    {
        /// <summary>
        /// Qualified as Models.User because, inside the Facades.User namespace, a bare User
        /// resolves to that namespace.
        /// </summary>
        Task<ResultOrDefault<Models.User>> SaveRemoteAndStoreLocal(Models.User user);
        Task<ResultOrDefault<Models.User>> StoreLocal(Models.User user);
        Task<ResultOrDefault<Models.User>> GetFromRemoteAndStoreLocal();
        Task<ResultOrDefault<Models.User>> GetFromRemoteAndStoreLocal(Guid userId);
        Task<ResultOrDefault<Models.User>> GetFromLocal(Guid userId);
    }
}
