/*
 * Enumerates four outcomes that code after a fetch can branch on.
 */
namespace AlviVel.Mobile.UI.Services.Monitors
{
    public enum PostFetchFlowState
    {
        Done,
        Advertisement,
        Points,
        UploadFailed
    }
}
