using AlviVel.Common.Time;
using System.Collections.Generic;

namespace AlviVel.PackArea.DataTransfer.Dtos
{
    /// <summary>
    /// Daily exertion for an individual dog
    /// </summary>
    public class DailyExertionDto
    {
        /// <summary>
        /// The time of this daily exertion point.
        /// </summary>
        public UtcTime DataTime { set; get; }
        /// <summary>
        /// Overall effort in minutes (i.e. resting + walking + playing + running + pottering)
        /// </summary>
        public byte Effort { set; get; }
        /// <summary>
        /// Resting in minutes
        /// </summary>
        public byte Resting { set; get; }
        /// <summary>
        /// Walking in minutes
        /// </summary>
        public byte Walking { set; get; }
        /// <summary>
        /// Playing in minutes
        /// </summary>
        public byte Playing { set; get; }
        /// <summary>
        /// Running in minutes
        /// </summary>
        public byte Running { set; get; }
        /// <summary>
        /// Pottering in minutes
        /// </summary>
        public byte Pottering { set; get; }
        /// <summary>
        /// Number of adjacent 10 minute blocks making up a pot of daily exertion
        /// </summary>
        public int BlockCount { set; get; }
    }
    /// <summary>
    /// Response dto for >= 30 days daily exertion
    /// </summary>
    public class DailyExertionDtoResponseDto : PackResponseDto
    {
        /// <summary>
        /// The daily exertion points.
        /// </summary>
        public List<DailyExertionDto> ExertionPoints { set; get; }
    }
}
