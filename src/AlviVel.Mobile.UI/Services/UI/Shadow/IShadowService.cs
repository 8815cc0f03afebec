/*
 * Derives the shadow radius and x and y offsets from a subject's width, height and elevation.
 */
namespace AlviVel.Mobile.UI.Services.UI.Shadow
{
    public interface IShadowService
    {
        (double radius, double offsetX, double offsetY) GetShadowProperties(
            double subjectWidth,
            double subjectHeight,
            double elevation);
    }
}
