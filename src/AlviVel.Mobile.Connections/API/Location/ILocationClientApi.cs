/*
 * Declares the async client contract for a dog's monitor and walks: keeping the monitor alive,
 * starting live tracking for a find or a walk, stopping it, checking charging, changing the
 * permanent cadence, and reading walk history. Commands return a bare Result; queries return a
 * Result with a value.
 */
using AlviVel.Common.Location;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Time;
using AlviVel.Location.AppService.DataTransfer.Dtos.Walks;
using AlviVel.Location.AppService.DataTransfer.Dtos.Walks.Lists;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Connections.API.Location
{
    public interface ILocationClientApi
    {
        Task<Result> KeepMonitorAlive(Guid dogId);

        Task<Result> StartLiveTrackingForFind(Guid dogId);

        Task<Result> StartLiveTrackingForWalk(Guid dogId);

        Task<Result> StopLiveTracking(Guid dogId);

        Task<Result<bool>> MonitorRequiresCharging(Guid dogId);

        Task<Result> UpdatePermanentCadence(Guid dogId, PhoneHomeCadence newCadence);

        Task<Result<WalkHistoryDto>> GetWalkHistoryState(Guid dogId);

        /// <summary>
        /// Walk history is read month by month: this call lists months relative to a date, and
        /// GetWalksForMonth lists the walks for the month of a date.
        /// </summary>
        Task<Result<List<MonthOfWalks>>> GetMonthsOlderThan(Guid dogId, Date date);

        Task<Result<List<WalkListItem>>> GetWalksForMonth(Guid dogId, Date date);

        /// <summary>
        /// A walk is identified by the dog id and its start time; DeleteWalk takes the same pair.
        /// </summary>
        Task<Result<WalkPageDto>> GetWalk(Guid dogId, UtcTime startedAt);

        Task<Result> DeleteWalk(Guid dogId, UtcTime startedAt);
    }
}
