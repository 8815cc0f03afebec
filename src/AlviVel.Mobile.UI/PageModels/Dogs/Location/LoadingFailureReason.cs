/*
 * Two failure reasons, in a type separate from the three-member enum of the same name in
 * PageModels.Dogs.
 */
namespace AlviVel.Mobile.UI.PageModels.Dogs.Location
{
    public enum LoadingFailureReason
    {
        PhoneOffline,
        ServerUnreachable
    }
}
