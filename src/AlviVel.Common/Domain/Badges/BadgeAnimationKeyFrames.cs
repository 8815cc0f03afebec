/*
 * Stores five integer frame positions for a badge animation and maps a progress fraction onto the
 * stretch between ProgressStart and OutlineStart; no ordering between the positions is checked.
 */
using System;
using AlviVel.Common.Awards;

namespace AlviVel.Common.Domain.Badges
{
    public class BadgeAnimationKeyFrames
    {
        public BadgeAnimationKeyFrames(
            int progressStart,
            int outlineStart,
            int buildStart,
            int sparkleStart,
            int end)
        {
            ProgressStart = progressStart;
            OutlineStart = outlineStart;
            BuildStart = buildStart;
            SparkleStart = sparkleStart;
            End = end;
        }

        public int ProgressStart { get; }
        public int OutlineStart { get; }
        public int BuildStart { get; }
        public int SparkleStart { get; }
        public int End { get; }

        public int ProgressEndFrame(Progress progress)
        {
            if (progress == null)
            {
                throw new ArgumentNullException(nameof(progress));
            }

            // Scales the span by ProportionalProgress, floors it and adds ProgressStart back:
            // ProgressStart 10, OutlineStart 70 and progress 0.25 give floor(15) + 10 = 25.
            return (int)Math.Floor((OutlineStart - ProgressStart) * progress.ProportionalProgress) + ProgressStart;
        }
    }
}
