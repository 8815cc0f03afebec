/*
 * Represents the walks for one Date, where the list itself is optional; callers build it through
 * the two factory methods, while Json.NET uses the private constructor.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using AlviVel.Common.Time;
using AlviVel.Maybe;

namespace AlviVel.Location.AppService.DataTransfer.Dtos.Walks.Lists
{
    public class MonthOfWalks
    {
        [JsonConstructor]
        MonthOfWalks(Date date, Maybe<List<WalkListItem>> walks)
        {
            Date = date;
            Walks = walks;
        }

        public static MonthOfWalks Empty(Date date)
        {
            return new MonthOfWalks(date, Maybe<List<WalkListItem>>.Nothing);
        }
        
        public static MonthOfWalks WithWalks(Date date, List<WalkListItem> walks)
        {
            // ToMaybe decides how the given list becomes a Maybe, whereas Empty sets Nothing
            // explicitly.
            return new MonthOfWalks(date, MaybeConversions.ToMaybe(walks));
        }
        
        public Date Date { get; }
        public Maybe<List<WalkListItem>> Walks { get; }
    }
}
