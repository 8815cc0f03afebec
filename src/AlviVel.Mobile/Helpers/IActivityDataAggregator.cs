/*
 * Builds activity days from blocks using the dog's time zone, and months from those days. The
 * local-block methods receive an IAlviVelDatabase per call and, as named, either fill months only
 * when none exist or store the aggregates.
 */
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Services.Database;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Helpers
{
    public interface IActivityDataAggregator
    {
        Task<IEnumerable<ActivityMonth>> AggregateLocalBlocksIfNoActivityMonths(Dog dog, TimeZoneInfo dogTimeZoneInfo, IEnumerable<ActivityMonth> months, IAlviVelDatabase database);
        Task AggregateLocalBlocksAndStore(Dog dog, TimeZoneInfo dogTimeZoneInfo, IEnumerable<ActivityBlock> blocks, IAlviVelDatabase database);
        Task<IEnumerable<ActivityDay>> AggregateDays(Dog dog, TimeZoneInfo dogTimeZoneInfo, IEnumerable<ActivityBlock> blocks);
        Task<IEnumerable<ActivityMonth>> AggregateMonths(Dog dog, IEnumerable<ActivityDay> days);
    }
}
