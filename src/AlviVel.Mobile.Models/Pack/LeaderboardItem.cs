/*
 * Immutable display row for a leaderboard, with rank and value already formatted as strings and
 * three flags marking the user's dog, the average dog and the user's dog in first place.
 */
namespace AlviVel.Mobile.Models.Pack
{
    public class LeaderboardItem
    {
        public LeaderboardItem(string photo, string rank, string name, string value, bool isUsersDog, bool isAverageDog, bool isUsersDogAndFirst)
        {
            Photo = photo;
            Rank = rank;
            Name = name;
            Value = value;
            IsUsersDog = isUsersDog;
            IsAverageDog = isAverageDog;
            IsUsersDogAndFirst = isUsersDogAndFirst;
        }

        public string Photo { get; }

        public string Rank { get; }

        public string Name { get; }

        public string Value { get; }

        public bool IsUsersDog { get; }
        
        public bool IsAverageDog { get; }

        public bool IsUsersDogAndFirst { get; }

    }
}
