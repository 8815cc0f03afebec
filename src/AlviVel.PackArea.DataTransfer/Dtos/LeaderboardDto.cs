using AlviVel.Common.Time;
using System.Collections.Generic;

namespace AlviVel.PackArea.DataTransfer.Dtos
{
    /// <summary>
    /// One titled leaderboard, with its top and bottom entries kept as separate lists.
    /// </summary>
    public class LeaderboardDto : PackResponseDto
    {
        /// <summary>
        /// The leaderboard title.
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// The top 3 participants.
        /// </summary>
        public List<LeaderboardItemDto> Top { get; set; }
        /// <summary>
        /// The bottom 3 participants.
        /// </summary>
        public List<LeaderboardItemDto> Bottom { get; set; }
        /// <summary>
        /// Held as a plain string rather than UtcTime, so it is passed through as already
        /// formatted.
        /// </summary>
        public string RefreshedAt { get; set; }
        /// <summary>
        /// Determines the order a leaderboard should be displayed in.
        /// </summary>
        public int DisplayOrder { get; set; }

        /// <summary>
        /// Public parameterless constructor, so a serializer can create the object before filling
        /// its properties.
        /// </summary>
        public LeaderboardDto()
        {
        }
    }
}
