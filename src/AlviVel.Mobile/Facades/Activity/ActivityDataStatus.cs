/*
 * Says whether activity data is local, remote, missing remotely, or unreachable remotely.
 */
namespace AlviVel.Mobile.Facades.Activity
{
    public enum ActivityDataStatus 
    { 
        IsLocal, 
        IsRemote,
        NotFoundAtRemote,
        FailedToContactRemote
    }
}
