/*
 * Contract that exposes one get-only view model per profile component step, from the guard and
 * intro screens through name, sex, breed, photo, birth date, weight, visibility, home location,
 * insurance and goal screens to the closing screens, so a flow can reach each step's view model by
 * property.
 */
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals;

namespace AlviVel.Mobile.UI.Services.Profile
{
    public interface IProfileComponentViewModels
    {
        /// <summary>
        /// Three guard view models appear as separate properties: the base guard, already-did and
        /// someone-else.
        /// </summary>
        GuardComponentViewModel GuardComponentViewModel { get; }
        GuardAlreadyDidComponentViewModel GuardAlreadyDidComponentViewModel { get; }
        GuardSomeoneElseComponentViewModel GuardSomeoneElseComponentViewModel { get; }
        LetsGoComponentViewModel LetsGoComponentViewModel { get; }
        NameComponentViewModel NameComponentViewModel { get; }
        SexNeuteredComponentViewModel SexNeuteredComponentViewModel { get; }
        BreedComponentViewModel BreedComponentViewModel { get; }
        PhotoComponentViewModel PhotoComponentViewModel { get; }
        DateOfBirthComponentViewModel DateOfBirthComponentViewModel { get; }
        WeightComponentViewModel WeightComponentViewModel { get; }
        WeightWizardComponentViewModel WeightWizardComponentViewModel { get; }
        PackVisibilityComponentViewModel PackVisibilityComponentViewModel { get; }
        HomeLocationComponentViewModel HomeLocationComponentViewModel { get; }
        InsuranceComponentViewModel InsuranceComponentViewModel { get; }
        ReadyForGoalComponentViewModel ReadyForGoalComponentViewModel { get; }
        ExerciseGoalComponentViewModel ExerciseGoalComponentViewModel { get; }
        GrabYourAlviVelComponentViewModel GrabYourAlviVelComponentViewModel { get; }
        DontLoseItComponentViewModel DontLoseItComponentViewModel { get; }
        AllDoneComponentViewModel AllDoneComponentViewModel { get; }
        AlviVelLifeComponentViewModel AlviVelLifeComponentViewMode { get; }
    }
}
