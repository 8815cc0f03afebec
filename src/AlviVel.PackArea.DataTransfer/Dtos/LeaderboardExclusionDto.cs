/*
 * Names one dog left off a leaderboard, with the ExclusionType that says why.
 */
using System;

namespace AlviVel.PackArea.DataTransfer.Dtos
{
    public class LeaderboardExclusionDto
    {
        public Guid DogId { get; set; }
        public string DogName { get; set; }
        public ExclusionType Reason { get; set; }
    }
}
