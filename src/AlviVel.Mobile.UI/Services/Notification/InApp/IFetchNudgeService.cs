/*
 * Contract with one async call that nudges dogs the implementation treats as stale.
 */
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Services.Notification.InApp
{
    public interface IFetchNudgeService
    {
        Task NudgeStaleDogs();
    }
}
