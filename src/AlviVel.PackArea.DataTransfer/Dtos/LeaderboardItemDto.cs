namespace AlviVel.PackArea.DataTransfer.Dtos
{
    /// <summary>
    /// One dog's row on a leaderboard. Value arrives already formatted for display.
    /// </summary>
    public class LeaderboardItemDto
    {
        public string Photo { set; get; }
        public int Rank { set; get; }
        public string Name { set; get; }
        public string Value { set; get; }
        /// <summary>
        /// Whether this row is one of the user's own dogs.
        /// </summary>
        public bool IsUsersDog { set; get; }
        /// <summary>
        /// Whether this row stands for the average dog rather than a real one.
        /// </summary>
        public bool IsAverageDog { set; get; }
    }
}
