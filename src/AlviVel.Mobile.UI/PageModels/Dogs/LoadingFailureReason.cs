/*
 * Three loading failure reasons; default(LoadingFailureReason) here is PhoneOffline, the zero
 * value.
 */
namespace AlviVel.Mobile.UI.PageModels.Dogs
{
    public enum LoadingFailureReason
    {
        PhoneOffline,
        LocationNotSupported,
        ServerUnreachable
    }
}
