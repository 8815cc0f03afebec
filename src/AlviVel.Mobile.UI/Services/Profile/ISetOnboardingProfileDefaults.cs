/*
 * Internal step that applies onboarding defaults through the given profile component service.
 */
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Services.Profile
{
    internal interface ISetOnboardingProfileDefaults
    {
        Task SetDefault(IProfileComponentService profileComponentService);
    }
}
