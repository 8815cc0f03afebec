/*
 * Holds the state shared by the active and inactive policy views: the policy, its number, a
 * description, its product type and its document links. Subclasses fill these fields and then call
 * Init(Detailed). That call creates the schedule and policy-document commands only when the policy
 * has a schedule. Opening the schedule goes through the schedule handler; any failure is logged
 * and hides the documents. DisplayDocuments is a computed value, so each change to its inputs
 * raises its change notification by hand.
 */
using AlviVel.Common.Logging;
using AlviVel.Maybe;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Localize.Time;
using AlviVel.Mobile.UI.Utilities;
using AlviVel.Xamvvm.Core;
using static AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus.Policy;
using AlviVel.Mobile.UI.PageModels;
using System;
using System.Windows.Input;
using AlviVel.InsuranceService.DataTransfer.Dtos.Enums;
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.ViewModels.Insurance.MainTab.PolicyStatus
{
    public abstract class PolicyStatusBaseViewModel : AlviVelPageModel
    {
        protected readonly ILocalisedDateTimeProvider DateTimeProvider;
        private readonly IScheduleHandler _scheduleHandler;
        private readonly ILogger _logger;

        public PolicyStatusBaseViewModel(ILocalisedDateTimeProvider dateTimeProvider,
                                     IScheduleHandler scheduleHandler,
                                     ILogger logger)
        {
            DateTimeProvider = dateTimeProvider;
            _scheduleHandler = scheduleHandler;
            _logger = logger;

            // These two commands open fixed insurance links and do not depend on any policy, so
            // they are created once in the constructor.
            ContactUsCommand = new BaseCommand(async args => await _openUrlService.InsuranceContactUs());
            StartClaimCommand = new BaseCommand(async args => await _openUrlService.InsuranceStartClaim());
        }

        public void Init(Detailed policy)
        {
            // Without a schedule, neither document command is assigned, and DisplayDocuments is
            // false for this policy.
            if (policy.Schedule.IsSomething())
            {
                ScheduleDocumentCommand = new BaseCommand(async args => await OpenSchedule(policy));
                PolicyDocumentCommand = new BaseCommand(async args => await _openUrlService.OpenOnDevice(policy.FullPolicyWording));
            }

            // A call to Init clears any earlier schedule-opening error, so documents can show
            // again for the new policy.
            DocumentDisplayError = false;
            // DisplayDocuments has no setter and DocumentDisplayError is a plain property, so the
            // view only re-reads the value when this notification is raised.
            OnPropertyChanged(nameof(DisplayDocuments));
        }

        private async Task OpenSchedule(Detailed policy)
        {
            try
            {
                await _scheduleHandler.DisplaySchedule(policy);
            }
            catch (Exception e)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(e, "Could not open schedule pdf")));
                DocumentDisplayError = true;
                OnPropertyChanged(nameof(DisplayDocuments));
            }
            
        }

        public Detailed Policy { get => GetField<Detailed>(); set => SetField(value); }
        private bool DocumentDisplayError { get; set; }
        /// <summary>
        /// True only when no open error has occurred, Policy is set, and Policy has a schedule.
        /// </summary>
        public bool DisplayDocuments { get => !DocumentDisplayError && Policy != default && Policy.Schedule.HasValue; }
        public string PolicyNumber { get => GetField<string>(); set => SetField(value); }
        public string Description { get => GetField<string>(); set => SetField(value); }
        public ProductType ProductType { get => GetField<ProductType>(); set => SetField(value); }
        public ICommand PolicyDocumentCommand { get => GetField<ICommand>(); set => SetField(value); }
        public ICommand ScheduleDocumentCommand { get => GetField<ICommand>(); set => SetField(value); }
        public ICommand ContactUsCommand { get; }
        public ICommand StartClaimCommand { get; }
    }
}
