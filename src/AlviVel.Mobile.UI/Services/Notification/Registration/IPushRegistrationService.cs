/*
 * Contract for registering for push notifications under a list of tag strings, and for
 * deregistering, each reporting a Result.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Shared.Monad;

namespace AlviVel.Mobile.UI.Services.Notification.Registration
{
    public interface IPushRegistrationService
    {
        Task<Result> Register(List<string> tagList);
        Task<Result> Deregister();
    }
}
