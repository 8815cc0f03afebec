/*
 * Declares the async client contract for a dog's points: the points page, monthly transactions in
 * a date range, the tariff page, and triggering an award. TriggerPointsAwarding returns a Result
 * with no value, only success or failure.
 */
using AlviVel.AwardService.Core.Awarding;
using AlviVel.AwardService.DataTransfer.Dtos;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Time;
using AlviVel.Maybe;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Connections.API.Award
{
    public interface IAwardClientApi
    {
        Task<Result<Maybe<LifePageDto>>> GetPointsPage(Guid dogId);
        Task<Result<IList<MonthDto>>> GetPointsTransactionsByTime(Guid dogId, Date startDate, Date endDate);
        Task<Result> TriggerPointsAwarding(Guid dogId, TriggerType trigger);
        Task<Result<TariffPageDto>> GetTariffPage(Guid dogId);
    }
}
