/*
 * Summary panel data service over a sequence of activity days. It adds a query for the graph's
 * activity blocks for those days and a dog, with Dog aliased to Common.Domain and ActivityDay
 * aliased to Mobile.Models.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Shared.Monad;
using AlviVel.Mobile.Models;
using Dog = AlviVel.Common.Domain.Dog;
using ActivityDay = AlviVel.Mobile.Models.ActivityDay;

namespace AlviVel.Mobile.UI.Services.Summary.Interfaces
{
    public interface IAverageDayService : ISummaryPanelDataService<IEnumerable<ActivityDay>>
    {
        Task<Result<IEnumerable<ActivityBlock>>> GetActivityBlocksForGraph(IEnumerable<ActivityDay> days, Dog dog);
    }
}
