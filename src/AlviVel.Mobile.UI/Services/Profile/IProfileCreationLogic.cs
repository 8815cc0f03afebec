/*
 * Internal step that creates a profile; unlike the other profile steps here, it takes the concrete
 * ProfileComponentService.
 */
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Services.Profile
{
    internal interface IProfileCreationLogic
    {
        Task CreateProfile(ProfileComponentService profileComponentService);
    }
}
