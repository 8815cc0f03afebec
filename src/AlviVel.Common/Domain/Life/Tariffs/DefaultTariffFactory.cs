/*
 * Builds the one default points tariff. It pairs a fixed id with a list of tariff groups, and each
 * group wraps one or more line items looked up by id in the injected repository. Each item gets a
 * point value, a target value and a display order. Make is the only entry point: it calls
 * GetTariffGroups, which calls GetLineItem for every item, so each call does fresh repository
 * lookups and returns new objects. If any id is missing from the repository, the whole build fails
 * with InvalidOperationException and no partial tariff is returned.
 */
using System;
using System.Collections.Generic;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Shared.Factory;
using AlviVel.Common.Time;
using AlviVel.Common.Typing;
using AlviVel.Maybe;

namespace AlviVel.Common.Domain.Life.Tariffs
{
    public sealed class DefaultTariffFactory : IFactory<Tariff>
    {
        /// <summary>
        /// The property is expression-bodied, so a new Guid is parsed on each access, but the value
        /// never changes. Callers can compare against it to recognise this tariff.
        /// </summary>
        public static Guid AlviVelDefaultTariffId => new Guid("E6A07127-E7C8-4419-A479-71240F485574");

        /// <summary>
        /// This is the only source of line item definitions, read on every Make and never cached
        /// here. With LineItemRepository as the source, every id this factory asks for has an
        /// entry.
        /// </summary>
        private readonly ISpecifiedIdReadableRepository<Guid, LineItem> _repository;

        public DefaultTariffFactory(ISpecifiedIdReadableRepository<Guid, LineItem> repository)
        {
            // A null repository fails here at construction, not later inside Make.
            if (repository == null) throw new ArgumentNullException(nameof(repository));
            _repository = repository;
        }

        /// <summary>
        /// Each call rebuilds the tariff from nothing, and any failed line item lookup surfaces
        /// from this call.
        /// </summary>
        public Tariff Make()
        {
            var (id, groups) = GetTariffGroups();

            return new Tariff(id, groups) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'Tariff DefaultTariffFactory::Make()' is null.");
        }

        /// <summary>
        /// Every group uses one shared fixed start time, except the location-monitor group, which
        /// starts later. Both goal-streak groups use ActivityGoalStreak, and the one built from
        /// NewGoalStreakTariffLineItems also gets an extra time wrapped in a Maybe. Display orders
        /// run from 0 to 24, and 0 is shared by the fetch-data and location-monitor items. The
        /// streak orders interleave the two lists so that order rises with streak length: 3 days is
        /// 2, 7 is 3, 14 is 4, 30 is 5, and so on up to 3653 at 18. The target value is 1 for
        /// one-off items and the day count for streaks.
        /// </summary>
        private (Guid, List<TariffGroup> tariffGroups) GetTariffGroups() => (
            AlviVelDefaultTariffId,
            new List<TariffGroup>
            {
                //fetch data single item
                GetLineItem(LineItemIds.FetchData, 5, 1, 0).ToVisibleSingleItemTariffGroup(
                    TariffGroupStrategy.FetchDataStrategy,
                    new UtcTime(new Date(2019, 5, 11), TimeOfDay.Midday)
                ),

                // Goal achievement
                new TariffGroup(
                    GetLineItem(LineItemIds.AchieveDailyGoal, 20, 1, 1).ToSingleItemList(),
                    new UtcTime(new Date(2019, 5, 11), TimeOfDay.Midday),
                    TariffGroupStrategy.ActivityDailyGoal,
                    true,
                    true
                ),

                // Goal streak
                new TariffGroup(
                    GoalStreakTariffLineItems,
                    new UtcTime(new Date(2019, 5, 11), TimeOfDay.Midday),
                    TariffGroupStrategy.ActivityGoalStreak,
                    true,
                    true
                ),

                // Weight measurement
                GetLineItem(LineItemIds.WeightDog, 50, 1, 19).ToVisibleSingleItemTariffGroup(
                    TariffGroupStrategy.WeightMeasurement,
                    new UtcTime(new Date(2019, 5, 11), TimeOfDay.Midday)
                ),

                // Ideal weight change
                GetLineItem(LineItemIds.SetTargetWeight, 500, 1, 20).ToVisibleSingleItemTariffGroup(
                    TariffGroupStrategy.IdealWeightChangeStrategy,
                    new UtcTime(new Date(2019, 5, 11), TimeOfDay.Midday)
                ),

                // Photo update
                GetLineItem(LineItemIds.AddPhoto, 100, 1, 21).ToVisibleSingleItemTariffGroup(
                    TariffGroupStrategy.AddPhotoStrategy,
                    new UtcTime(new Date(2019, 5, 11), TimeOfDay.Midday)
                ),

                // Refur friend
                GetLineItem(LineItemIds.RefurFriend, 1000, 1, 22).ToHiddenSingleItemTariffGroup(
                    TariffGroupStrategy.RefurFriendStrategy,
                    new UtcTime(new Date(2019, 5, 11), TimeOfDay.Midday)
                ),

                // Dog birthday
                GetLineItem(LineItemIds.DogBirthday, 100, 1, 23).ToHiddenSingleItemTariffGroup(
                    TariffGroupStrategy.DogBirthDayStrategy,
                    new UtcTime(new Date(2019, 5, 11), TimeOfDay.Midday)
                ),
                GetLineItem(LineItemIds.OneYear, 200, 1, 24).ToHiddenSingleItemTariffGroup(
                    TariffGroupStrategy.AnniversaryStrategy,
                    new UtcTime(new Date(2019, 5, 11), TimeOfDay.Midday)
                ),
                // Location monitor active
                GetLineItem(LineItemIds.LocationMonitorActive, 5, 1, 0).ToHiddenSingleItemTariffGroup(
                    TariffGroupStrategy.LocationMonitorActiveStrategy,
                    new UtcTime(new Date(2021, 12, 1), TimeOfDay.Midday)
                ),
                new TariffGroup(
                    NewGoalStreakTariffLineItems,
                    new UtcTime(new Date(2019, 5, 11), TimeOfDay.Midday),
                    TariffGroupStrategy.ActivityGoalStreak,
                    true,
                    new UtcTime(new Date(2021, 10, 19), TimeOfDay.Midday).ToMaybe(),
                    true
                )
            }
        );

        /// <summary>
        /// Looks up the line item definition by id and attaches the values specific to this tariff.
        /// A missing id throws InvalidOperationException naming that id, which aborts Make. It runs
        /// once per item on every Make, including on each access of the two streak list properties,
        /// because those build new lists every time. The target value is passed on wrapped in a
        /// RuntimeTypedObject.
        /// </summary>
        private TariffLineItem GetLineItem(
            Guid id,
            int points,
            int targetValue,
            int displayOrder
        ) => new TariffLineItem(
            _repository.FindById(id).OrThrow(
                () => new InvalidOperationException(
                    $"Cannot find line item in repository with id {id}"
                )
            ),
            points,
            new RuntimeTypedObject(targetValue),
            displayOrder
        );

        // MARK: goal streak
        private List<TariffLineItem> GoalStreakTariffLineItems => new List<TariffLineItem>
        {
            GetLineItem(LineItemIds.GoalStreak3, 25, 3, 2),
            GetLineItem(LineItemIds.GoalStreak7, 50, 7, 3),
            GetLineItem(LineItemIds.GoalStreak30, 200, 30, 5),
            GetLineItem(LineItemIds.GoalStreak60, 400, 60, 6),
            GetLineItem(LineItemIds.GoalStreak90, 750, 90, 7),
            GetLineItem(LineItemIds.GoalStreak180, 1500, 180, 9),
            GetLineItem(LineItemIds.GoalStreak365, 3000, 365, 11)
        };

        // MARK: new goal streak
        private List<TariffLineItem> NewGoalStreakTariffLineItems => new List<TariffLineItem>
        {
            GetLineItem(LineItemIds.GoalStreak14, 100, 14, 4),
            GetLineItem(LineItemIds.GoalStreak120, 1000, 120, 8),
            GetLineItem(LineItemIds.GoalStreak270, 2000, 270, 10),
            GetLineItem(LineItemIds.GoalStreak500, 4000, 500, 12),
            GetLineItem(LineItemIds.GoalStreak730, 5000, 730, 13),
            GetLineItem(LineItemIds.GoalStreak1000, 6000, 1000, 14),
            GetLineItem(LineItemIds.GoalStreak1095, 7000, 1095, 15),
            GetLineItem(LineItemIds.GoalStreak1461, 8000, 1461, 16),
            GetLineItem(LineItemIds.GoalStreak1826, 9000, 1826, 17),
            GetLineItem(LineItemIds.GoalStreak3653, 10000, 3653, 18)
        };
    }
}
