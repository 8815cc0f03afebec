/*
 * Selects the edit-profile panel template from the runtime type of the panel view model. Each of
 * the twelve panel view model types has one matching template property, set by whoever builds the
 * selector; a property left unset makes its panel select a null template. Items of any other type,
 * including null, throw ArgumentException.
 */
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Panels;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.DataTemplateSelectors
{
    public class EditProfilePanelDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate EditProfileBreedPanelDataTemplate { get; set; }
        public DataTemplate EditProfileSexNeuteredPanelDataTemplate { get; set; }
        public DataTemplate EditProfileWeightPanelDataTemplate { get; set; }
        public DataTemplate EditProfileExerciseGoalPanelDataTemplate { get; set; }
        public DataTemplate EditProfileDateOfBirthPanelDataTemplate { get; set; }
        /// <summary>
        /// LifePanelViewModel selects this template.
        /// </summary>
        public DataTemplate EditProfileAlvivelLifePanelDataTemplate { get; set; }
        public DataTemplate EditProfilePackVisibilityPanelDataTemplate { get; set; }
        /// <summary>
        /// SharedOwnershipPanelViewModel selects this template.
        /// </summary>
        public DataTemplate EditProfileOtherOwnersPanelDataTemplate { get; set; }
        /// <summary>
        /// MonitorPanelViewModel selects this template.
        /// </summary>
        public DataTemplate EditProfileAttachMonitorPanelDataTemplate { get; set; }
        public DataTemplate EditProfileHomeLocationPanelDataTemplate { get; set; }
        public DataTemplate EditProfileInsurancePanelDataTemplate { get; set; }
        public DataTemplate EditProfileSponsorPanelDataTemplate { get; set; }

        /// <summary>
        /// The arms follow a different order from the properties above, which only matters if one
        /// panel view model type derives from another. In that case the earlier arm wins, for
        /// example a subclass of BreedPanelViewModel would get the breed template. The default arm
        /// turns any unmapped type into an ArgumentException naming the item parameter.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container) => item switch
        {
            BreedPanelViewModel _ => EditProfileBreedPanelDataTemplate,
            WeightPanelViewModel _ => EditProfileWeightPanelDataTemplate,
            SexNeuteredPanelViewModel _ => EditProfileSexNeuteredPanelDataTemplate,
            ExerciseGoalPanelViewModel _ => EditProfileExerciseGoalPanelDataTemplate,
            DateOfBirthPanelViewModel _ => EditProfileDateOfBirthPanelDataTemplate,
            LifePanelViewModel _ => EditProfileAlvivelLifePanelDataTemplate,
            PackVisibilityPanelViewModel _ => EditProfilePackVisibilityPanelDataTemplate,
            SharedOwnershipPanelViewModel _ => EditProfileOtherOwnersPanelDataTemplate,
            MonitorPanelViewModel _ => EditProfileAttachMonitorPanelDataTemplate,
            HomeLocationPanelViewModel _ => EditProfileHomeLocationPanelDataTemplate,
            InsurancePanelViewModel _ => EditProfileInsurancePanelDataTemplate,
            SponsorPanelViewModel _ => EditProfileSponsorPanelDataTemplate,
            _ => throw new System.ArgumentException("item provided to EditProfilePanelDataTemplateSelector is not of an appropriate type", nameof(item))
        };
    }
}
