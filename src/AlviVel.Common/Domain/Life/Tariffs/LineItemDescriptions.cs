/*
 * Maps a line item id to a fixed English description. The dictionary is rebuilt on every call and
 * then looked up once. Any id without an entry, including the 14, 120, 270, 500, 730, 1000, 1095,
 * 1461, 1826 and 3653 day streaks used by the default tariff, gets "No description".
 */
using System;
using System.Collections.Generic;

namespace AlviVel.Common.Domain.Life.Tariffs
{
    public static class LineItemDescriptions
    {
        public static string GetLineItemDescription(Guid lineitemId)
        {
            // The collection initializer calls Add for each pair, so listing an id twice would
            // throw ArgumentException on every call. These texts are not localised, unlike the
            // LineItem descriptions built by the repository.
            var dict = new Dictionary<Guid, string>() {
                { LineItemIds.AddPhoto, "Add dog photo to profile" },
                { LineItemIds.FetchData, "Fetch data every day" },
                { LineItemIds.LocationMonitorActive,  "Fetch data every day" },
                { LineItemIds.PostOnSocialMedia, "Post on social media" },
                { LineItemIds.AchieveDailyGoal, "Achieve activity goal" },
                { LineItemIds.GoalStreak3, "3 day goal streak" },
                { LineItemIds.GoalStreak7, "7 day goal streak" },
                { LineItemIds.GoalStreak30, "30 day goal streak" },
                { LineItemIds.GoalStreak60, "60 day goal streak" },
                { LineItemIds.GoalStreak90, "90 day goal streak" },
                { LineItemIds.GoalStreak180, "180 day goal streak" },
                { LineItemIds.GoalStreak365, "365 day goal streak" },
                { LineItemIds.SetTargetWeight, "Set ideal weight (once a year)" },
                { LineItemIds.WeightDog, "Update dog's weight (once a week)" },
                { LineItemIds.DogBirthday, "Dog's birthday" },
                { LineItemIds.OneYear, "One year anniversary" },
                { LineItemIds.WinDoggyLottery, "Won doggy lottery" },
                { LineItemIds.RefurFriend, "Refur a friend" },
                { LineItemIds.RefurralCode, "Refurral code" },
                { LineItemIds.Prize, "Prize" },
                { LineItemIds.Points, "Points" },
                { LineItemIds.Adjustment, "Adjustment" },
                { LineItemIds.MembershipChange, "Membership Change" }
            };
            
            // Unknown ids never throw; they fall back to the fixed text.
            return dict.ContainsKey(lineitemId) ? dict[lineitemId] : "No description";
        }
    }
}
