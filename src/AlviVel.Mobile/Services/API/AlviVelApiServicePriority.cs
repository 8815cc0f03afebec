/*
 * Priority levels a caller can pass to the remote service's overloads.
 */
namespace AlviVel.Mobile.Services.API
{
    public enum AlviVelApiServicePriority
    {
        Foreground,
        Background
    }
}
