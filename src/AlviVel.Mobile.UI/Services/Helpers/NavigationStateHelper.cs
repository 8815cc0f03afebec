/*
 * Tracks which page models are currently shown and which one was activated most recently.
 */
using System.Collections.Generic;
using AlviVel.Mobile.UI.PageModels;

namespace AlviVel.Mobile.UI.Services.Helpers
{
    public class NavigationStateHelper : INavigationStateHelper
    {
        public AlviVelPageModel LastActive { get; set; }

        public List<AlviVelPageModel> PageModelsCurrentlyActive { get; set; } = new List<AlviVelPageModel>();

        public bool CheckIfPageModelIsActive(AlviVelPageModel pageModel)
        {
            return PageModelsCurrentlyActive.Contains(pageModel);
        }

        public void AddAsActiveView(AlviVelPageModel modelToAdd)
        {
            // Adding a tab child first evicts every earlier tab child, so only the newest stays
            // listed. Adding the same non-tab model twice stores it twice, and Remove drops only
            // one copy.
            if (modelToAdd is IPerformantTabChild)
            {
                PageModelsCurrentlyActive.RemoveAll(pm => pm is IPerformantTabChild);
            }
            LastActive = modelToAdd;
            PageModelsCurrentlyActive.Add(modelToAdd);
        }

        public void RemoveFromActiveViews(AlviVelPageModel modelToRemove)
        {
            PageModelsCurrentlyActive.Remove(modelToRemove);
        }
    }
}
