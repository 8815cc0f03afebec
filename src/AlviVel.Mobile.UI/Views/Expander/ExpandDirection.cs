/*
 * The four directions an expander can open: down, up, left or right.
 */
namespace AlviVel.Mobile.UI.Views.Expander
{
    public enum ExpandDirection
    {
        Down,
        Up,
        Left,
        Right
    }
}
