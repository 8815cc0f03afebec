/*
 * Displays the schedule for an active insurance policy, given as the Detailed policy DTO.
 */
using System.Threading.Tasks;
using static AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus.Policy;

namespace AlviVel.Mobile.UI.Utilities
{
    public interface IScheduleHandler
    {
        Task DisplaySchedule(Detailed activePolicy);
    }
}
