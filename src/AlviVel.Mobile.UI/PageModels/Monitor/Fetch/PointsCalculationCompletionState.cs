/*
 * Four completion states; None comes first, so default(PointsCalculationCompletionState) is None.
 */
namespace AlviVel.Mobile.UI.PageModels.Monitor.Fetch
{
    public enum PointsCalculationCompletionState
    {
        None,
        MemberWithPoints,
        MemberNoPoints,
        MemberError
    }
}
