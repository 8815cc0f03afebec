/*
 * Computes float offsets for a tab navigation bar from the selected tab's index, the tab count and
 * widths. It also computes an offset for centring the tabs within a container.
 */
namespace AlviVel.Mobile.UI.Services.UI.OffsetCalculator
{
    public interface INavigationBarOffsetCalculator
    {
        float GetTargetOffset(
            int indexOfSelectedTab,
            int totalNumberOfTabs,
            float widthOfIndividualTab,
            float widthOfContainer,
            bool allowOffsetPastBoundary);

        float GetOffsetForCenteringTabs(float widthOfContainer, float widthOfTabs);
    }
}
