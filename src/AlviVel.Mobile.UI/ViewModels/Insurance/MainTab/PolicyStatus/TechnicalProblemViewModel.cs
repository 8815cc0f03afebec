/*
 * Sets up the status view model shown when fetching a dog's policy status hit a technical error,
 * filling in just the policy number.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Logging;
using static AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus.Policy;
using AlviVel.Mobile.UI.Services.Localize.Time;
using AlviVel.Mobile.UI.Utilities;

namespace AlviVel.Mobile.UI.ViewModels.Insurance.MainTab.PolicyStatus
{
    public class TechnicalProblemViewModel : PolicyStatusBaseViewModel, ITechnicalProblemViewModel
    {
        public TechnicalProblemViewModel(
            ILocalisedDateTimeProvider dateTimeProvider,
            IScheduleHandler scheduleHandler,
            ILogger logger)
            : base(dateTimeProvider, scheduleHandler, logger)
        {
        }

        public void Init(Dog dog, TechnicalError technicalError)
        {
            // Only the policy number is taken from the error, so Description keeps whatever value
            // it had before Init ran.
            PolicyNumber = technicalError.PolicyNumber;
        }
    }
}
