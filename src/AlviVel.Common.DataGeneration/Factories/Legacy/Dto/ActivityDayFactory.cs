/*
 * Makes legacy ActivityDay DTOs whose goal is either met or not met, and a week in which the two
 * alternate.
 */
namespace AlviVel.Common.DataGeneration.Factories.Legacy.Dto
{
    using System.Collections.Generic;
    using Common.Legacy.DTO;

    public static class ActivityDayFactory
    {
        public static List<ActivityDay> MixedWeek(Common.Time.Date startDate)
        {
            var activityDayList = new List<ActivityDay>();

            // The first day meets the goal and then each day flips, so seven days from startDate
            // give four met days (1, 3, 5, 7) and three unmet days.
            var goalMet = true;
            for (var date = startDate; date < startDate.AddDays(7); date = date.AddDays(1))
            {
                activityDayList.Add(CreateActivityDay(goalMet, date));

                goalMet = !goalMet;
            }

            return activityDayList;
        }

        public static ActivityDay GoalMet(Common.Time.Date date) => CreateActivityDay(true, date);

        public static ActivityDay GoalNotMet(Common.Time.Date date) => CreateActivityDay(false, date);

        private static ActivityDay CreateActivityDay(bool goalMet, Common.Time.Date date)
        {
            // The play and rest minutes always add up to MinutesInDay. Not met gives 10 play and
            // 1430 rest. Met gives 10 + 60 = 70 play and 1370 rest, which passes the 60-minute
            // goal.
            const int playMinutesGoalNotMet = 10;
            const int playMinutesGoalMet = playMinutesGoalNotMet + UserGoalMinutes;
            const int restMinutesGoalMet = MinutesInDay - playMinutesGoalMet;
            const int restMinutesGoalNotMet = MinutesInDay - playMinutesGoalNotMet;

            return new ActivityDay
            {
                Date = date,
                TotalRestMinutes = goalMet
                    ? restMinutesGoalMet
                    : restMinutesGoalNotMet,
                TotalPlayMinutes = goalMet
                    ? playMinutesGoalMet
                    : playMinutesGoalNotMet,
                RecommendedGoal = UserGoalMinutes,
                UserGoal = UserGoalMinutes,
                TotalDistance = goalMet
                    ? 1000
                    : 0,
            };
        }

        private const int UserGoalMinutes = 60;
        private const int MinutesInDay = 1440;
    }
}
