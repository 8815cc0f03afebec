/*
 * Three loading states: in progress, complete or failed.
 */
namespace AlviVel.Mobile.UI.Services.State
{
    public enum LoadingState
    {
        Loading,
        Complete,
        Failed
    }
}
