/*
 * Pairs the leaderboards with the dogs excluded from them, as public fields, and does not derive
 * from PackResponseDto.
 */
using System.Collections.Generic;

namespace AlviVel.PackArea.DataTransfer.Dtos
{
    public class LeaderboardResponseDto
    {
        /// <summary>
        /// The leaderboards.
        /// </summary>
        public List<LeaderboardDto> Leaderboards;
        public List<LeaderboardExclusionDto> Exclusions;
    }
}
