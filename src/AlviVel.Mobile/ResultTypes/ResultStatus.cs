/*
 * Outcome codes for result types; Unknown is zero, so an unset status reads as Unknown.
 */
namespace AlviVel.Mobile.ResultTypes
{
    public enum ResultStatus
    {
        Unknown = 0,
        AlreadyExists = 1,
        Ok = 2,
        ApiCallFailed = 3,
        DatabaseCallFailed = 4,
        CaughtException = 5,
        NotFound = 6
    }
}
