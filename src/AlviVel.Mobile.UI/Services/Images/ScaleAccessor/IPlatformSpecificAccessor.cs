/*
 * Exposes the display scale as a synchronous double, unlike the async IScreenScaleAccessor.
 */
namespace AlviVel.Mobile.UI.Services.Images.ScaleAccessor
{
    public interface IPlatformSpecificAccessor
    {
        double DisplayScale { get; }
    }
}
