/*
 * Computes the horizontal scroll offset that centres a selected tab in a container of equal-width
 * tabs. The offset can be clamped to the span from zero to the strip length minus the container
 * width. Separately, it gives the offset that centres a whole tab strip inside the container.
 */
namespace AlviVel.Mobile.UI.Services.UI.OffsetCalculator
{
    public class NavigationBarOffsetCalculator : INavigationBarOffsetCalculator
    {
        public float GetTargetOffset(int indexOfSelectedTab, int totalNumberOfTabs, float widthOfIndividualTab, float widthOfContainer, bool allowOffsetPastBoundary)
        {
            var targetOffset = CalculateAbsoluteXOffset(indexOfSelectedTab, widthOfIndividualTab, widthOfContainer);
            // Example with 5 tabs of width 100 in a 250 container: index 3 gives 225, which is
            // kept. Index 0 gives -75, clamped to 0. Index 4 gives 325, clamped to 250.
            if (!allowOffsetPastBoundary)
            {
                // This is negative when the strip is narrower than the container. A non-negative
                // target is then clamped down to that negative value.
                var maximumScrollDistance = totalNumberOfTabs * widthOfIndividualTab - widthOfContainer;
                var minimumScrollDistance = 0;
                
                // limit target offset to ensure not to create an empty space due to scrolling
                // bypass condition allowing empty space for specific scenario
                if (targetOffset < minimumScrollDistance)
                {
                    targetOffset = minimumScrollDistance;
                }
                else if (targetOffset > maximumScrollDistance)
                {
                    targetOffset = maximumScrollDistance;
                }
            }
            
            return targetOffset;
        }
        
        private float CalculateAbsoluteXOffset(int indexOfSelectedTab, float widthOfIndividualTab, float widthOfContainer)
        {
            var halfWidthOfContainer = widthOfContainer / 2;
            var absoluteXPositionOfSelectedTab = GetCentrePointOfSpecificTab(indexOfSelectedTab, widthOfIndividualTab);

            // This equals the tab centre minus half the container, e.g. 350 - 125 = 225.
            var targetTabOffset = (halfWidthOfContainer - absoluteXPositionOfSelectedTab) * -1;

            return targetTabOffset;
        }
        
        private float GetCentrePointOfSpecificTab(int indexOfSelectedTab, float widthOfIndividualTab)
        {
            var halfTabWidth = widthOfIndividualTab / 2;
            // For index 3 and width 100 the centre is 300 + 50 = 350.
            return indexOfSelectedTab * widthOfIndividualTab + halfTabWidth;
        }

        /// <summary>
        /// A 300 container with 200 of tabs gives 50. The result is negative when the tabs are
        /// wider than the container.
        /// </summary>
        public float GetOffsetForCenteringTabs(float widthOfContainer, float widthOfTabs) => (widthOfContainer - widthOfTabs) / 2;
    }
}
