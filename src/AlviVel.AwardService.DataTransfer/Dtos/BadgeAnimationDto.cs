/*
 * Holds a badge animation's file name and the frame numbers where its end, sparkle, build and
 * progress phases fall.
 */
namespace AlviVel.AwardService.DataTransfer.Dtos
{
    public class BadgeAnimationDto
    {
        public string FileName { get; set; }
        public int EndFrame { get; set; }
        public int SparkleStart { get; set; }
        public int BuildStart { get; set; }
        public int ProgressStart { get; set; }
        public int ProgressEnd { get; set; }
    }
}
