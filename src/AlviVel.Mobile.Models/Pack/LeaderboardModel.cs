/*
 * Immutable leaderboard view model holding title, subtitle and footer text plus two sections of
 * LeaderboardItem.
 */
using System.Collections.Generic;

namespace AlviVel.Mobile.Models.Pack
{

    public class LeaderboardModel
    {
        public LeaderboardModel(string title, string subtitle, string footer, IEnumerable<LeaderboardItem> topSection, IEnumerable<LeaderboardItem> bottomSection)
        {
            Title = title;
            Subtitle = subtitle;
            Footer = footer;
            // The sequences are stored as passed, not copied, so a lazily evaluated query runs
            // again on each enumeration.
            TopSection = topSection;
            BottomSection = bottomSection;
        }

        public string Title { get; }

        public string Subtitle { get; }

        public string Footer { get; }

        public IEnumerable<LeaderboardItem> TopSection { get; }

        public IEnumerable<LeaderboardItem> BottomSection { get; }

    }
}
