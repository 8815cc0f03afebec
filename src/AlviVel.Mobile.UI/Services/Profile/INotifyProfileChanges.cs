/*
 * Internal step that sends notification of profile changes, given the profile component service.
 */
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Services.Profile
{
    internal interface INotifyProfileChanges
    {
        Task Notify(IProfileComponentService profileComponentService);
    }
}
