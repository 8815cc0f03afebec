/*
 * Expander states, with transitional Expanding and Collapsing between the settled Expanded and
 * Collapsed states.
 */
namespace AlviVel.Mobile.UI.Views.Expander
{
    public enum ExpandState
    {
        Expanding,
        Expanded,
        Collapsing,
        Collapsed
    }

}
