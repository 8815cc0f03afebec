/*
 * Chooses the view for each step of the profile modal flow by matching the step's view model type
 * to a DataTemplate. Every template is built once in the constructor and reused for every
 * selection; a DataTemplate built from a view type creates a fresh view each time it is applied.
 * The base selector hands the component view model to GetDataTemplateForComponentPageModel, and a
 * type with no arm throws. Adding a step therefore needs a field, a constructor line and a switch
 * arm together.
 */
using System;

using Xamarin.Forms;

using AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals;
using AlviVel.Mobile.UI.Views.ProfilePage.Modals;
using AlviVel.Mobile.UI.Views.Library.Pages;
using AlviVel.Mobile.UI.Views.ProfilePage.DateOfBirth;

namespace AlviVel.Mobile.UI.DataTemplateSelectors
{
    public class ProfileComponentDataTemplateSelector
        : ComponentDataTemplateSelector
    {
        #region Private Members
        // Modals
        private readonly DataTemplate _guardComponentDataTemplate;
        /// <summary>
        /// Each field holds the template for exactly one component view and pairs with one view
        /// model type in the switch below. The fields are read-only, so the mapping cannot change
        /// after construction, and one selector instance can serve every item.
        /// </summary>
        private readonly DataTemplate _guardAlreadyDidComponentDataTemplate;
        private readonly DataTemplate _guardSomeoneElseComponentDataTemplate;
        private readonly DataTemplate _letsGoComponentDataTemplate;
        private readonly DataTemplate _nameComponentDataTemplate;
        private readonly DataTemplate _sexNeuteredComponentDataTemplate;
        private readonly DataTemplate _breedComponentDataTemplate;
        private readonly DataTemplate _photoComponentDataTemplate;
        private readonly DataTemplate _dateOfBirthComponentDataTemplate;
        private readonly DataTemplate _weightComponentDataTemplate;
        private readonly DataTemplate _weightWizardComponentDataTemplate;
        private readonly DataTemplate _packVisibilityComponentDataTemplate;
        private readonly DataTemplate _homeLocationComponentDataTemplate;
        private readonly DataTemplate _insuranceComponentDataTemplate;
        private readonly DataTemplate _readyForGoalComponentDataTemplate;
        private readonly DataTemplate _exerciseGoalComponentDataTemplate;
        private readonly DataTemplate _grabYourAlviVelComponentDataTemplate;
        private readonly DataTemplate _dontLoseItComponentDataTemplate;
        private readonly DataTemplate _allDoneComponentDataTemplate;
        private readonly DataTemplate _alviVelLifeComponentDataTemplate;
        #endregion
        
        /// <summary>
        /// Construction is eager, so every template exists before the first item is selected. Only
        /// the view type each template will instantiate is recorded here; no view is created until
        /// a template is applied.
        /// </summary>
        public ProfileComponentDataTemplateSelector()
        {
            // Modals
            _guardComponentDataTemplate = new DataTemplate(typeof(GuardComponentView));
            _guardAlreadyDidComponentDataTemplate = new DataTemplate(typeof(GuardAlreadyDidComponentView));
            _guardSomeoneElseComponentDataTemplate = new DataTemplate(typeof(GuardSomeoneElseComponentView));
            _letsGoComponentDataTemplate = new DataTemplate(typeof(LetsGoComponentView));
            _nameComponentDataTemplate = new DataTemplate(typeof(NameComponentView));
            _sexNeuteredComponentDataTemplate = new DataTemplate(typeof(SexNeuteredComponentView));
            _breedComponentDataTemplate = new DataTemplate(typeof(BreedComponentView));
            _photoComponentDataTemplate = new DataTemplate(typeof(PhotoComponentView));
            _dateOfBirthComponentDataTemplate = new DataTemplate(typeof(DateOfBirthComponentView));
            _weightComponentDataTemplate = new DataTemplate(typeof(WeightComponentView));
            _weightWizardComponentDataTemplate = new DataTemplate(typeof(WeightWizardComponentView));
            _packVisibilityComponentDataTemplate = new DataTemplate(typeof(PackVisibilityComponentView));
            _homeLocationComponentDataTemplate = new DataTemplate(typeof(HomeLocationComponentView));
            _insuranceComponentDataTemplate = new DataTemplate(typeof(InsuranceComponentView));
            _readyForGoalComponentDataTemplate = new DataTemplate(typeof(ReadyForGoalComponentView));
            _exerciseGoalComponentDataTemplate = new DataTemplate(typeof(ExerciseGoalComponentView));
            _grabYourAlviVelComponentDataTemplate = new DataTemplate(typeof(GrabYourAlviVelComponentView));
            _dontLoseItComponentDataTemplate = new DataTemplate(typeof(DontLoseItComponentView));
            _allDoneComponentDataTemplate = new DataTemplate(typeof(AllDoneComponentView));
            _alviVelLifeComponentDataTemplate = new DataTemplate(typeof(AlviVelLifeComponentView));
        }

        #region Overrides of ComponentDataTemplateSelector

        /// <summary>
        /// Arms are tried from top to bottom, and the first type match wins. If one listed view
        /// model derived from another listed one, the arm placed earlier would take it. Null and
        /// unlisted types fall to the final arm, which throws ArgumentException naming
        /// componentViewModel. As a result, a step whose view model lacks an arm fails when it is
        /// displayed rather than showing a blank view.
        /// </summary>
        protected override DataTemplate GetDataTemplateForComponentPageModel(ComponentContentBaseViewModel componentViewModel) =>
            componentViewModel switch
            {
                // Modals
                GuardComponentViewModel              _ => _guardComponentDataTemplate,
                GuardAlreadyDidComponentViewModel    _ => _guardAlreadyDidComponentDataTemplate,
                GuardSomeoneElseComponentViewModel   _ => _guardSomeoneElseComponentDataTemplate,
                LetsGoComponentViewModel             _ => _letsGoComponentDataTemplate,
                NameComponentViewModel               _ => _nameComponentDataTemplate,
                SexNeuteredComponentViewModel        _ => _sexNeuteredComponentDataTemplate,
                BreedComponentViewModel              _ => _breedComponentDataTemplate,
                PhotoComponentViewModel              _ => _photoComponentDataTemplate,
                DateOfBirthComponentViewModel        _ => _dateOfBirthComponentDataTemplate,
                WeightComponentViewModel             _ => _weightComponentDataTemplate,
                WeightWizardComponentViewModel       _ => _weightWizardComponentDataTemplate,
                PackVisibilityComponentViewModel     _ => _packVisibilityComponentDataTemplate,
                HomeLocationComponentViewModel       _ => _homeLocationComponentDataTemplate,
                InsuranceComponentViewModel          _ => _insuranceComponentDataTemplate,
                ReadyForGoalComponentViewModel       _ => _readyForGoalComponentDataTemplate,
                ExerciseGoalComponentViewModel       _ => _exerciseGoalComponentDataTemplate,
                GrabYourAlviVelComponentViewModel     _ => _grabYourAlviVelComponentDataTemplate,
                DontLoseItComponentViewModel         _ => _dontLoseItComponentDataTemplate,
                AllDoneComponentViewModel            _ => _allDoneComponentDataTemplate,
                AlviVelLifeComponentViewModel         _ => _alviVelLifeComponentDataTemplate,
                _ => throw new ArgumentException($"item provided to {nameof(ProfileComponentDataTemplateSelector)} is not of an appropriate type", nameof(componentViewModel))
            };

        #endregion
    }
}
