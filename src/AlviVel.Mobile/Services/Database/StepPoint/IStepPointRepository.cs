/*
 * Repository for StepPoint rows per monitor, shaped like the DataPoint one: an ordered read, a
 * bulk insert, and deletion by monitor id.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Services.Database.StepPoint
{
    public interface IStepPointRepository : IBaseRepository<Models.StepPoint>
    {
        Task<List<Models.StepPoint>> GetStepSeriesOrderedByStamp(Guid monitorId);

        Task<List<Models.StepPoint>> InsertStepSeries(List<Models.StepPoint> stepSeries);

        Task DeleteStepSeries(Guid monitorId);
    }
}
