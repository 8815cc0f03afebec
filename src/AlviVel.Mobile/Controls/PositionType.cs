/*
 * Names which side, left or right, something is positioned on.
 */
namespace AlviVel.Mobile.Controls
{
    public enum PositionType
    {
        Left,
        Right
    }
}
