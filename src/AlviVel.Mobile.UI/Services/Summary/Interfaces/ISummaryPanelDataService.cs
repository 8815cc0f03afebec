/*
 * Generic summary panel source that builds an ActivityDayViewSource of T from the activity days in
 * range and a dog. T is one ActivityDay for the best-day service and a sequence of days for the
 * average-day service.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.UI.ViewModels.Activity;
using Dog = AlviVel.Common.Domain.Dog;
using ActivityDay = AlviVel.Mobile.Models.ActivityDay;

namespace AlviVel.Mobile.UI.Services.Summary.Interfaces
{
    public interface ISummaryPanelDataService<T>
    {
        Task<ActivityDayViewSource<T>> GetActivityDayViewSource(IEnumerable<ActivityDay> activityDaysInRange, Dog dog);
    }
}
