/*
 * Carries one day's activity summary for display: exercise, pottering and resting minutes, the
 * exercise goal with whether it was met, and the date.
 */
using AlviVel.Common.Time;

namespace AlviVel.Activity.AppService.DataTransfer.Dtos
{
    public class ActivityDayDto
    {
        public string FormattedDate { get; set; }
        public bool HasMetExerciseGoal { get; set; }
        public int ExerciseGoal { get; set; }
        public int ExerciseMinutes { get; set; }
        public int PotteringMinutes { get; set; }
        public int RestingMinutes { get; set; }
        public Date Date { get; set; }
    }
}
