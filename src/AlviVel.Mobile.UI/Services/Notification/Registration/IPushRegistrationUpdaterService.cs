/*
 * Contract with one async attempt to update the push registration, returning no value.
 */
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Services.Notification.Registration
{
    public interface IPushRegistrationUpdaterService
    {
        Task TryUpdateRegistration();
    }
}
