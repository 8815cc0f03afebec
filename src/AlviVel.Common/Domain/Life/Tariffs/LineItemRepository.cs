/*
 * Serves line item definitions from a fixed in-memory table keyed by Guid. FindById scans the
 * static table and, on a match, maps the entity to a LineItem whose description depends on the
 * entity's resource kind. A direct resource key becomes a localised string from PointsResources,
 * while a goal streak day count is passed to the goal streak formatter. Nothing is cached, so
 * every lookup builds a new LineItem. Both the tariff factory and the JSON converter resolve ids
 * through this interface.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.Awards;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Localisation;
using AlviVel.Common.Support.Naming;
using AlviVel.Maybe;

namespace AlviVel.Common.Domain.Life.Tariffs
{
    public class LineItemRepository : ISpecifiedIdReadableRepository<Guid, LineItem>
    {
        /// <summary>
        /// The table is shared by all instances and initialised once with the type. Ids must be
        /// unique, because FindById uses SingleOrDefault, which throws InvalidOperationException
        /// when two entries match one id. Order has no effect on lookup. Every id the default
        /// tariff factory asks for appears here, so removing an entry makes that factory's Make
        /// throw. Streak entries store only a day count, such as 30 for GoalStreak30, so their text
        /// comes from the formatter rather than from a resource key.
        /// </summary>
        private static readonly List<LineItemEntity> All = new List<LineItemEntity>
        {
            new LineItemEntity(
                LineItemIds.FetchData,
                new LineItemEntityResource.Direct("LineItemFetchDaily")
            ), new LineItemEntity(
                LineItemIds.LocationMonitorActive,
                new LineItemEntityResource.Direct("LineItemLocationMonitorActiveDaily")
            ),
            new LineItemEntity(
                LineItemIds.AchieveDailyGoal,
                new LineItemEntityResource.Direct("LineItemActivityGoalDaily")
            ),
            new LineItemEntity(
                LineItemIds.GoalStreak3,
                new LineItemEntityResource.GoalStreak(3)
            ),
            new LineItemEntity(
                LineItemIds.GoalStreak7,
                new LineItemEntityResource.GoalStreak(7)
            ),
            new LineItemEntity(
                LineItemIds.GoalStreak14,
                new LineItemEntityResource.GoalStreak(14)
            ),
            new LineItemEntity(
                LineItemIds.GoalStreak30,
                new LineItemEntityResource.GoalStreak(30)
            ),
            new LineItemEntity(
                LineItemIds.GoalStreak60,
                new LineItemEntityResource.GoalStreak(60)
            ),
            new LineItemEntity(
                LineItemIds.GoalStreak90,
                new LineItemEntityResource.GoalStreak(90)
            ),
            new LineItemEntity(
                LineItemIds.GoalStreak120,
                new LineItemEntityResource.GoalStreak(120)
            ),
            new LineItemEntity(
                LineItemIds.GoalStreak180,
                new LineItemEntityResource.GoalStreak(180)
            ),
            new LineItemEntity(
                LineItemIds.GoalStreak270,
                new LineItemEntityResource.GoalStreak(270)
            ),
            new LineItemEntity(
                LineItemIds.GoalStreak365,
                new LineItemEntityResource.GoalStreak(365)
            ),
            new LineItemEntity(
                LineItemIds.GoalStreak500,
                new LineItemEntityResource.GoalStreak(500)
            ),
            new LineItemEntity(
                LineItemIds.GoalStreak730,
                new LineItemEntityResource.GoalStreak(730)
            ),
            new LineItemEntity(
                LineItemIds.GoalStreak1000,
                new LineItemEntityResource.GoalStreak(1000)
            ),
            new LineItemEntity(
                LineItemIds.GoalStreak1095,
                new LineItemEntityResource.GoalStreak(1095)
            ),
            new LineItemEntity(
                LineItemIds.GoalStreak1461,
                new LineItemEntityResource.GoalStreak(1461)
            ),
            new LineItemEntity(
                LineItemIds.GoalStreak1826,
                new LineItemEntityResource.GoalStreak(1826)
            ),
            new LineItemEntity(
                LineItemIds.GoalStreak3653,
                new LineItemEntityResource.GoalStreak(3653)
            ),
            new LineItemEntity(
                LineItemIds.WeightDog,
                new LineItemEntityResource.Direct("LineItemWeighWeekly")
            ),
            new LineItemEntity(
                LineItemIds.SetTargetWeight,
                new LineItemEntityResource.Direct("LineItemIdealWeightYearly")
            ),
            new LineItemEntity(
                LineItemIds.AddPhoto,
                new LineItemEntityResource.Direct("LineItemProfilePhoto")
            ),
            new LineItemEntity(
                LineItemIds.RefurFriend,
                new LineItemEntityResource.Direct("LineItemRefurFriend")
            ),
            new LineItemEntity(
                LineItemIds.PostOnSocialMedia,
                new LineItemEntityResource.Direct("LineItemSocialMediaWeekly")
            ),
            new LineItemEntity(
                LineItemIds.DogBirthday,
                new LineItemEntityResource.Direct("LineItemDogBirthday")
            ),
            new LineItemEntity(
                LineItemIds.OneYear,
                new LineItemEntityResource.Direct("LineItemMembershipAnniversarySingular")
            ),
            new LineItemEntity(
                LineItemIds.WinDoggyLottery,
                new LineItemEntityResource.Direct("LineItemDoggyLottery")
            ),
            new LineItemEntity(
                LineItemIds.Points,
                new LineItemEntityResource.Direct("LineItemPoints")
            ),
            new LineItemEntity(
                LineItemIds.MembershipChange,
                new LineItemEntityResource.Direct("LineItemMembershipChange")
            ),
            new LineItemEntity(
                LineItemIds.Prize,
                new LineItemEntityResource.Direct("LineItemPrizeAwarded")
            ),
            new LineItemEntity(
                LineItemIds.Adjustment,
                new LineItemEntityResource.Direct("LineItemCorrectionCredit")
            ),
            new LineItemEntity(
                LineItemIds.RefurralCode,
                new LineItemEntityResource.Direct("LineItemRefurralCode")
            )
        };

        /// <summary>
        /// Used only for Direct resources; goal streak text comes from the formatter instead.
        /// </summary>
        private readonly ILocalisationProvider _localisationProvider;
        /// <summary>
        /// Turns a streak day count into the item's localised text.
        /// </summary>
        private readonly IGoalStreakFormatter _goalStreakFormatter;

        public LineItemRepository(ILocalisationProvider localisationProvider, IGoalStreakFormatter goalStreakFormatter)
        {
            // Both dependencies are required up front, even though each serves only one resource
            // kind.
            if (localisationProvider == null) throw new ArgumentNullException(nameof(localisationProvider));
            if (goalStreakFormatter == null) throw new ArgumentNullException(nameof(goalStreakFormatter));
            _localisationProvider = localisationProvider;
            _goalStreakFormatter = goalStreakFormatter;
        }

        /// <summary>
        /// Scans the static table linearly on every call. With no match, SingleOrDefault gives
        /// null, which ToMaybe turns into the empty case, so Select skips the mapping; a duplicate
        /// id throws instead. Example: FindById(LineItemIds.GoalStreak30) finds the entity holding
        /// GoalStreak(30) and returns a LineItem whose text is the formatter's result for 30.
        /// </summary>
        public Maybe<LineItem> FindById(Guid id) => All
                .SingleOrDefault(entity => entity.Id == id)
                .ToMaybe()
                .Select(MapFromEntity) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'Maybe`1<LineItem> LineItemRepository::FindById(Guid)' is null.");

        /// <summary>
        /// Builds a new LineItem each time, so two lookups of the same id return different
        /// instances that carry the same id.
        /// </summary>
        private LineItem MapFromEntity(LineItemEntity entity)
        {
            var localisedString = GetDescription(entity.Resouce);

            return new LineItem(entity.Id, localisedString);
        }

        /// <summary>
        /// Dispatches on the resource subtype with type patterns. Only Direct and GoalStreak are
        /// handled. A plain LineItemEntityResource or any other subtype reaches the default branch
        /// and throws ArgumentOutOfRangeException, which then surfaces from FindById.
        /// </summary>
        private LocalisedString GetDescription(LineItemEntityResource resource)
        {
            switch (resource)
            {
                case LineItemEntityResource.Direct direct:
                {
                    // The file name is always PointsResources and only the key varies; for
                    // example, Direct("LineItemWeighWeekly") refers to the LineItemWeighWeekly
                    // entry of that file.
                    var identifier = new ResourceIdentifier(
                        new IdentifierString("PointsResources"),
                        new IdentifierString(direct.ResourceKey)
                    );
                    return new LocalisedString(
                        _localisationProvider,
                        identifier
                    );
                }
                case LineItemEntityResource.GoalStreak goalStreak:
                    // The formatter returns the LocalisedString directly, so streak text depends
                    // on its implementation and not on a resource key chosen here.
                    return _goalStreakFormatter.Format(goalStreak.Days);
                default: throw new ArgumentOutOfRangeException();
            }
        }
    }
}
