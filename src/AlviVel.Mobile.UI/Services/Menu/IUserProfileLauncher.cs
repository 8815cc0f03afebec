/*
 * Declares a single parameterless async OpenUserProfile.
 */
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Services.Menu
{
    public interface IUserProfileLauncher
    {
        Task OpenUserProfile();
    }
}
