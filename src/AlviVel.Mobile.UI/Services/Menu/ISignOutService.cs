/*
 * Declares two parameterless async calls, SignOut and RequestSignOut.
 */
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Services.Menu
{
    public interface ISignOutService
    {
        Task SignOut();
        Task RequestSignOut();
    }
}
