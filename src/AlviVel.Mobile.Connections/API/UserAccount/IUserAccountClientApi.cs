/*
 * Declares the async call that requests an account closure email.
 */
using AlviVel.Common.Shared.Monad;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Connections.API.UserAccount
{
    public interface IUserAccountClientApi
    {
        Task<Result<bool>> SendAccountClosureEmail();
    }
}
