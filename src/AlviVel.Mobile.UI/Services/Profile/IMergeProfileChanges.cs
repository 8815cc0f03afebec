/*
 * Internal step that merges changes using the profile component service passed in.
 */
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Services.Profile
{
    internal interface IMergeProfileChanges
    {
        Task MergeChanges(IProfileComponentService profileComponentService);
    }
}
