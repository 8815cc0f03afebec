/*
 * Four failure reasons; NotSet comes first, so default(LoadingFailureReason) in this namespace is
 * NotSet.
 */
namespace AlviVel.Mobile.UI.PageModels.Pack.Leaderboards
{
    public enum LoadingFailureReason
    {
        NotSet,
        PhoneOffline,
        ServerUnreachable,
        NoMembership
    }
}
