/*
 * Repository for DataPoint rows grouped by monitor: read one monitor's series ordered by stamp,
 * insert a series, or delete one monitor's whole series.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Services.Database.DataPoint
{
    public interface IDataPointRepository : IBaseRepository<Models.DataPoint>
    {
        Task<List<Models.DataPoint>> GetDataSeriesOrderedByStamp(Guid monitorId);

        Task<List<Models.DataPoint>> InsertDataSeries(List<Models.DataPoint> dataSeries);

        Task DeleteDataSeries(Guid monitorId);
    }
}
