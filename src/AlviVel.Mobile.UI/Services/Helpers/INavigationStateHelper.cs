/*
 * Tracks page models through a list property, a settable LastActive, and add, check and remove
 * calls that each take an AlviVelPageModel.
 */
using System.Collections.Generic;
using AlviVel.Mobile.UI.PageModels;

namespace AlviVel.Mobile.UI.Services.Helpers
{
    public interface INavigationStateHelper
    {
        List<AlviVelPageModel> PageModelsCurrentlyActive { get; }
        AlviVelPageModel LastActive { get; set; }

        void AddAsActiveView(AlviVelPageModel modelToAdd);
        bool CheckIfPageModelIsActive(AlviVelPageModel pageModel);
        void RemoveFromActiveViews(AlviVelPageModel modelToRemove);
    }
}
