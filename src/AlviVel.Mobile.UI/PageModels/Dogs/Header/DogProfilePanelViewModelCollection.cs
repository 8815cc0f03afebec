/*
 * Gathers the twelve profile panel view models, each received as its own interface, into one list
 * that the profile page model takes through IDogProfilePanelViewModelCollection. The page iterates
 * panels in the order set by the constructor when it calls their OnAppearing and starts their
 * initialisation.
 */
using System.Collections.Generic;
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Panels;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Header
{
    public class DogProfilePanelViewModelCollection : List<IProfilePanelViewModel>, IDogProfilePanelViewModelCollection
    {
        public DogProfilePanelViewModelCollection(
            ISponsorPanelViewModel sponsorPanelViewModel,
            IOtherOwnersPanelViewModel otherOwnersPanelViewModel,
            ILifePanelViewModel lifePanelViewModel,
            IMonitorPanelViewModel monitorPanelViewModel,
            IExerciseGoalPanelViewModel exerciseGoalPanelViewModel,
            IPackVisibilityPanelViewModel packVisibilityPanelViewModel,
            IWeightPanelViewModel weightPanelViewModel,
            IInsurancePanelViewModel insurancePanelViewModel,
            IHomeLocationPanelViewModel homeLocationPanelViewModel,
            IBreedPanelViewModel breedPanelViewModel,
            IDateOfBirthPanelViewModel dateOfBirthPanelViewModel,
            ISexNeuteredPanelViewModel sexNeuteredPanelViewModel)
        {
            // Panels are appended one by one, so sponsor comes first and sex/neutered last in
            // every iteration over the collection.
            Add(sponsorPanelViewModel);
            Add(otherOwnersPanelViewModel);
            Add(lifePanelViewModel);
            Add(monitorPanelViewModel);
            Add(exerciseGoalPanelViewModel);
            Add(packVisibilityPanelViewModel);
            Add(weightPanelViewModel);
            Add(insurancePanelViewModel);
            Add(homeLocationPanelViewModel);
            Add(breedPanelViewModel);
            Add(dateOfBirthPanelViewModel);
            Add(sexNeuteredPanelViewModel);
        }
    }

    /// <summary>
    /// Adds no members; it lets the page depend on an enumerable of panels rather than on this
    /// concrete list.
    /// </summary>
    public interface IDogProfilePanelViewModelCollection : IEnumerable<IProfilePanelViewModel>
    {
    }
}
