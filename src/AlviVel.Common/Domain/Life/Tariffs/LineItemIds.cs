/*
 * Fixed Guid identifiers for known line items, grouped by blank lines. They are static readonly
 * fields, not constants, so they are parsed when the class is first used; a malformed string would
 * throw from Guid.Parse and surface as a TypeInitializationException on first access. Each value
 * must stay unique, because line items are told apart by Id, as in the grouping by LineItem.Id in
 * PointsSeries.
 */
using System;

namespace AlviVel.Common.Domain.Life.Tariffs
{
    public static class LineItemIds
    {
        /// <summary>
        /// Identifiers for the line items listed first, before the daily-goal entry.
        /// </summary>
        public static readonly Guid AddPhoto = Guid.Parse("294b2208-7537-4ca3-9ac0-0afe23edd87b");
        public static readonly Guid FetchData = Guid.Parse("e5123e93-edce-43c5-8dff-fa950419b602");
        public static readonly Guid LocationMonitorActive = Guid.Parse("c0328f00-efbc-4587-902e-23aa2d9894d1");
        public static readonly Guid PostOnSocialMedia = Guid.Parse("5d9e1e09-4cf6-483a-bbb2-7ef492a1a45a");

        /// <summary>
        /// A single identifier, kept apart from the streak series that follows.
        /// </summary>
        public static readonly Guid AchieveDailyGoal = Guid.Parse("d2c45482-37c5-45a1-93a0-efce501ff011");

        /// <summary>
        /// The streak identifiers run in ascending order of the number in each name; that number is
        /// part of the name only, and nothing here reads it, so code that needs it must map from
        /// the Guid itself.
        /// </summary>
        public static readonly Guid GoalStreak3 = Guid.Parse("759a1621-7a77-4b6a-924b-ff90de727b0e");
        public static readonly Guid GoalStreak7 = Guid.Parse("3e1eed38-f402-4891-b848-2c520082bb3f");
        public static readonly Guid GoalStreak14 = Guid.Parse("58995fd2-0d5b-4774-9fda-c19b18eec237");
        public static readonly Guid GoalStreak30 = Guid.Parse("91272c77-dac1-4244-9a4a-ae650e558ffc");
        public static readonly Guid GoalStreak60 = Guid.Parse("80e7f66a-984a-4e98-8871-b1acff04d63e");
        public static readonly Guid GoalStreak90 = Guid.Parse("48f8cf26-0c38-4f1f-a0cd-89375956927b");
        public static readonly Guid GoalStreak120 = Guid.Parse("6b28d327-79ac-43c2-8197-d22206c39dbf");
        public static readonly Guid GoalStreak180 = Guid.Parse("e31fae22-0d2f-4e77-aceb-9695541a352b");
        public static readonly Guid GoalStreak270 = Guid.Parse("77993783-1394-4819-a8f8-16536b7b0cf0");
        public static readonly Guid GoalStreak365 = Guid.Parse("e970d006-3dc9-49da-92d4-f1b1912eceb1");
        public static readonly Guid GoalStreak500 = Guid.Parse("d8ec11ed-8419-4bf0-af3f-b03379e40cd2");
        public static readonly Guid GoalStreak730 = Guid.Parse("1da35265-22ff-431e-8a0b-65bb7e580300");
        public static readonly Guid GoalStreak1000 = Guid.Parse("4375dc63-f373-480e-a1e2-8103cc3356f7");
        public static readonly Guid GoalStreak1095 = Guid.Parse("6553db44-430f-4eba-bf1e-1874a7b96d75");
        public static readonly Guid GoalStreak1461 = Guid.Parse("b2032ef7-e0f9-4849-b0dd-881f16702c82");
        public static readonly Guid GoalStreak1826 = Guid.Parse("acf26add-60b1-4410-9da3-e55e03718728");
        public static readonly Guid GoalStreak3653 = Guid.Parse("fe3a36c4-9765-4e3a-885e-27e6ca39d696");

        /// <summary>
        /// The remaining identifiers; Adjustment and MembershipChange sit alongside the award items
        /// in the same set.
        /// </summary>
        public static readonly Guid SetTargetWeight = Guid.Parse("1acbc104-78ba-44d9-a5d6-44b55257e543");
        public static readonly Guid WeightDog = Guid.Parse("b05aca78-5316-427b-8a5d-b4fd1af9aa93");
        public static readonly Guid DogBirthday = Guid.Parse("ac4c7694-bde4-4a15-a29e-099fd9456e3a");
        public static readonly Guid OneYear = Guid.Parse("6725fb67-9fc3-4e65-8066-d43902e783db");
        public static readonly Guid WinDoggyLottery = Guid.Parse("d2024f56-46e5-4012-8665-6494f2a16d63");
        public static readonly Guid RefurFriend = Guid.Parse("a8b57a1f-7ed1-4f91-b413-5360823ace57");
        public static readonly Guid RefurralCode = Guid.Parse("001d4981-b7ff-4377-a01c-e0dba3f361eb");
        public static readonly Guid Prize = Guid.Parse("5080c738-072c-4a1b-8888-d59813463297");
        public static readonly Guid Points = Guid.Parse("3c91cdae-c5f2-4c68-8c56-5e90e749b9b0");
        public static readonly Guid Adjustment = Guid.Parse("743909fe-b692-4c57-a874-f7a64cd27403");
        public static readonly Guid MembershipChange = Guid.Parse("b2ca8e2e-f530-438b-93bb-d128663caf48");
    }
}
