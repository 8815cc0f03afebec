/*
 * Derives shadow geometry from subject size. For example, width 100, height 40 and elevation 2
 * give offsetX 75, radius 10 and offsetY 37.
 */
namespace AlviVel.Mobile.UI.Services.UI.Shadow
{
    public class ShadowService : IShadowService
    {
        public (double radius, double offsetX, double offsetY) GetShadowProperties(double subjectWidth, double subjectHeight, double elevation)
        {
            var offsetX = subjectWidth / 4 * 3;
            var radius = offsetX / 7.5;
            var offsetY = subjectHeight - radius / 2 + elevation;

            return (radius, offsetX, offsetY);
        }
    }
}
