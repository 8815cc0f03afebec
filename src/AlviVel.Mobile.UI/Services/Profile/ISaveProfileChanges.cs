/*
 * Public step that saves profile changes, given the profile component service.
 */
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Services.Profile
{
    public interface ISaveProfileChanges
    {
        Task SaveChanges(IProfileComponentService profileComponentService);
    }
}
