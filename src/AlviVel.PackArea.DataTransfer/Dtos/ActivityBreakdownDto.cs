/*
 * Carries minutes spent resting, pottering, walking, running and playing between StartDate and
 * EndDate, plus the query time and record count inherited from PackResponseDto.
 */
using AlviVel.Common.Time;

namespace AlviVel.PackArea.DataTransfer.Dtos
{
    public class ActivityBreakdownDto : PackResponseDto
    {
        public UtcTime StartDate { set; get; }
        public UtcTime EndDate { set; get; }
        public int RestingMins { set; get; }
        public int PotteringMins { set; get; }
        public int WalkingMins { set; get; }
        public int RunningMins { set; get; }
        public int PlayingMins { set; get; }
    }
}
