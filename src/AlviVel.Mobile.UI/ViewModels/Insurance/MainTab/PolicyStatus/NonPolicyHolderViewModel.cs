/*
 * Sets up the status view model shown when a dog's policy belongs to another holder. Init copies
 * that policy's number and builds a description text from a gender-specific resource template.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Logging;
using static AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus.Policy;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Localize.Time;
using AlviVel.Mobile.UI.Utilities;

namespace AlviVel.Mobile.UI.ViewModels.Insurance.MainTab.PolicyStatus
{
    public class NonPolicyHolderViewModel : PolicyStatusBaseViewModel, INonPolicyHolderViewModel
    {
        public NonPolicyHolderViewModel(
            ILocalisedDateTimeProvider dateTimeProvider, 
            IScheduleHandler scheduleHandler, 
            ILogger logger)
            : base(dateTimeProvider, scheduleHandler, logger)
        {
        }

        public void Init(Dog dog, NonPolicyHolder nonPolicyHolderPolicy)
        {
            PolicyNumber = nonPolicyHolderPolicy.PolicyNumber;
            // Only a Male gender picks the male template, and every other value falls back to the
            // female one. The dog's name and the holder's email fill the template's first and
            // second placeholders.
            Description = string.Format(
                dog.Gender == Common.Enums.Gender.Male ? InsuranceResources.NonPolicyHolderContentMale : InsuranceResources.NonPolicyHolderContentFemale,
                dog.Name, nonPolicyHolderPolicy.HolderEmail);
        }
    }
}
