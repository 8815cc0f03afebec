/*
 * Gives access to a user's dog activity data: the full history, a day's result, and that day's
 * activity and step blocks, all asynchronous. Events report general updates, the start of a remote
 * fetch, and refreshed day and block results, so listeners can react outside the awaited calls.
 */
using AlviVel.Common.Legacy.Domain;
using AlviVel.Mobile.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Mobile.ResultTypes;

namespace AlviVel.Mobile.Facades.Activity
{
    public interface IActivityDataFacade
    {
        event EventHandler<ActivityDataEventArgs> ActivityDataUpdateEvent;
        event EventHandler<EventArgs> FetchingDataFromRemote;
        event EventHandler<ActivityDayDataResult> ActivityDayDataUpdated;
        event EventHandler<BlockDataResult> BlockDataUpdated;
        
        Task<IEnumerable<ActivityBlock>> GetActivityBlocksForDay(ActivityDay day, Guid userId, Dog dogId);
        Task<DogsActivityHistory> Get(Guid userId, Dog dogId);
        Task<ActivityDayDataResult> GetActivityDayForUserDog(ActivityDay day, Guid userId, Dog dogId);
        Task<IEnumerable<StepBlock>> GetStepBlocksForDay(ActivityDay day, Guid userId, Dog dog);
    }
}
