/*
 * Asynchronous storage contract for step blocks, looked up by dog, by dog and date, or by local
 * blocks since a time. Blocks are written in batches flagged by whether the local device fetched
 * them.
 */
using AlviVel.Common.Legacy.Domain;
using AlviVel.Common.Time;
using AlviVel.Mobile.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Database.Repositories
{
    public interface IStepBlockRepository
    {
        Task CreateTableIfNotExist();
        Task<List<StepBlock>> FindStepBlocksForDog(Guid dogId);
        Task<List<StepBlock>> FindStepBlocksForDog(Dog dog, Date date);
        Task<List<StepBlock>> InsertStepBlocks(List<StepBlock> activityBlocks, bool fetchedByLocalDevice);
        Task<List<StepBlock>> FindLocalStepBlocks(UtcTime fromDateTime);
        Task<List<StepBlock>> InsertOrReplaceStepBlocks(List<StepBlock> stepBlocks, bool fetchedByLocalDevice);
        /// <summary>
        /// Per-dog UtcTime of the latest block retrieved from the server, as opposed to blocks
        /// fetched locally.
        /// </summary>
        Task<UtcTime> GetTimestampOfLatestBlockRetrievedFromServer(Guid dogId);
    }
}
