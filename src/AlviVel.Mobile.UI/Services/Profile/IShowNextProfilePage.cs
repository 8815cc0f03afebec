/*
 * Internal step that advances the given profile component service to its next page.
 */
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Services.Profile
{
    internal interface IShowNextProfilePage
    {
        Task ShowNextPage(IProfileComponentService profileComponentService);
    }
}
