/*
 * Bundles one instance of each of the twenty profile content view models, received through a
 * single constructor and exposed as read-only properties. ProfileComponentService takes this
 * bundle as one dependency and copies every property into its set of content view models. Adding a
 * step means adding a parameter, an assignment and a property here as well as the matching entry
 * there. The constructor's parameter order matches the page order Onboard uses.
 */
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals;

namespace AlviVel.Mobile.UI.Services.Profile
{
    /// <summary>
    /// Implements IProfileComponentViewModels; every property is get-only and set once in the
    /// constructor, so the bundle never changes after construction.
    /// </summary>
    public class ProfileComponentViewModels : IProfileComponentViewModels
    {
        /// <summary>
        /// Each parameter is stored in the property of the same type; no argument is checked, so
        /// whatever instance is passed, null included, is stored as is.
        /// </summary>
        public ProfileComponentViewModels(GuardComponentViewModel guardComponentViewModel,
            GuardAlreadyDidComponentViewModel guardAlreadyDidComponentViewModel,
            GuardSomeoneElseComponentViewModel guardSomeoneElseComponentViewModel,
            LetsGoComponentViewModel letsGoComponentViewModel,
            NameComponentViewModel nameComponentViewModel,
            SexNeuteredComponentViewModel sexNeuteredComponentViewModel,
            BreedComponentViewModel breedComponentViewModel,
            PhotoComponentViewModel photoComponentViewModel,
            DateOfBirthComponentViewModel dateOfBirthComponentViewModel,
            WeightComponentViewModel weightComponentViewModel,
            WeightWizardComponentViewModel weightWizardComponentViewModel,
            PackVisibilityComponentViewModel packVisibilityComponentViewModel,
            HomeLocationComponentViewModel homeLocationComponentViewModel,
            InsuranceComponentViewModel insuranceComponentViewModel,
            ReadyForGoalComponentViewModel readyForGoalComponentViewModel,
            ExerciseGoalComponentViewModel exerciseGoalComponentViewModel,
            GrabYourAlviVelComponentViewModel grabYourAlviVelComponentViewModel,
            DontLoseItComponentViewModel dontLoseItComponentViewModel,
            AllDoneComponentViewModel allDoneComponentViewModel,
            AlviVelLifeComponentViewModel alviVelLifeComponentViewMode)
        {
            GuardComponentViewModel = guardComponentViewModel;
            GuardAlreadyDidComponentViewModel = guardAlreadyDidComponentViewModel;
            GuardSomeoneElseComponentViewModel = guardSomeoneElseComponentViewModel;
            LetsGoComponentViewModel = letsGoComponentViewModel;
            NameComponentViewModel = nameComponentViewModel;
            SexNeuteredComponentViewModel = sexNeuteredComponentViewModel;
            BreedComponentViewModel = breedComponentViewModel;
            PhotoComponentViewModel = photoComponentViewModel;
            DateOfBirthComponentViewModel = dateOfBirthComponentViewModel;
            WeightComponentViewModel = weightComponentViewModel;
            WeightWizardComponentViewModel = weightWizardComponentViewModel;
            PackVisibilityComponentViewModel = packVisibilityComponentViewModel;
            HomeLocationComponentViewModel = homeLocationComponentViewModel;
            InsuranceComponentViewModel = insuranceComponentViewModel;
            ReadyForGoalComponentViewModel = readyForGoalComponentViewModel;
            ExerciseGoalComponentViewModel = exerciseGoalComponentViewModel;
            GrabYourAlviVelComponentViewModel = grabYourAlviVelComponentViewModel;
            DontLoseItComponentViewModel = dontLoseItComponentViewModel;
            AllDoneComponentViewModel = allDoneComponentViewModel;
            // The parameter and the property keep the name AlviVelLifeComponentViewMode, and
            // ProfileComponentService reads the property by that name.
            AlviVelLifeComponentViewMode = alviVelLifeComponentViewMode;
        }

        /// <summary>
        /// The guard view model backs the first onboarding page, which InvokeCancel handles
        /// separately from the other pages.
        /// </summary>
        public GuardComponentViewModel GuardComponentViewModel { get; }

        public GuardAlreadyDidComponentViewModel GuardAlreadyDidComponentViewModel { get; }

        public GuardSomeoneElseComponentViewModel GuardSomeoneElseComponentViewModel { get; }

        public LetsGoComponentViewModel LetsGoComponentViewModel { get; }

        public NameComponentViewModel NameComponentViewModel { get; }

        public SexNeuteredComponentViewModel SexNeuteredComponentViewModel { get; }

        public BreedComponentViewModel BreedComponentViewModel { get; }

        public PhotoComponentViewModel PhotoComponentViewModel { get; }

        public DateOfBirthComponentViewModel DateOfBirthComponentViewModel { get; }

        public WeightComponentViewModel WeightComponentViewModel { get; }

        public WeightWizardComponentViewModel WeightWizardComponentViewModel { get; }

        public PackVisibilityComponentViewModel PackVisibilityComponentViewModel { get; }

        public HomeLocationComponentViewModel HomeLocationComponentViewModel { get; }

        public InsuranceComponentViewModel InsuranceComponentViewModel { get; }

        public ReadyForGoalComponentViewModel ReadyForGoalComponentViewModel { get; }

        public ExerciseGoalComponentViewModel ExerciseGoalComponentViewModel { get; }

        public GrabYourAlviVelComponentViewModel GrabYourAlviVelComponentViewModel { get; }

        public DontLoseItComponentViewModel DontLoseItComponentViewModel { get; }

        public AllDoneComponentViewModel AllDoneComponentViewModel { get; }

        /// <summary>
        /// Last of the twenty; Onboard places this view model on the final page of the flow.
        /// </summary>
        public AlviVelLifeComponentViewModel AlviVelLifeComponentViewMode { get; }
    }
}
