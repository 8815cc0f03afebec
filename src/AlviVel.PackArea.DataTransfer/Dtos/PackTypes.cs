/*
 * Leaderboard enums: the PackFilterRange name fills the range parameter of the leaderboards URL,
 * and ExclusionType gives a reason.
 */
namespace AlviVel.PackArea.DataTransfer.Dtos
{
    public enum PackFilterRange
    {
        Default,
        Week,
        Month,
        Year,
        AllTime
    }

    public enum ExclusionType
    {
        NoMembership,
        Invisible,
        Filtered
    }
}
