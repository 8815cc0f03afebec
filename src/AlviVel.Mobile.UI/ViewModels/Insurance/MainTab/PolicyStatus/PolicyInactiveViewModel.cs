/*
 * Prepares the view for a dog whose policy has ended. Init stores the dog and policy, writes an
 * end-date description and creates GetQuoteCommand. That command deletes the ended policy on the
 * server and then calls back into the parent so it can reload.
 */
using System.Windows.Input;
using AlviVel.Common.Domain;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Mobile.Connections.API.Insurance;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Services.Localize.Time;
using AlviVel.Mobile.UI.Utilities;
using AlviVel.Xamvvm.Core;
using static AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus.Policy.Detailed;
using System;
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.ViewModels.Insurance.MainTab.PolicyStatus
{
    public class PolicyInactiveViewModel : PolicyStatusBaseViewModel, IPolicyInactiveViewModel
    {
        private readonly IApplicationState _applicationState;
        private readonly IInsuranceClientApi _insuranceClientApi;

        private Dog Dog { get; set; }

        public PolicyInactiveViewModel(IApplicationState applicationState,
                                       IInsuranceClientApi insuranceClientApi,
                                       ILocalisedDateTimeProvider dateTimeProvider,
                                       IScheduleHandler scheduleHandler,
                                       ILogger logger) : base(dateTimeProvider, scheduleHandler, logger)
        {
            _applicationState = applicationState;
            _insuranceClientApi = insuranceClientApi;
        }

        public void Init(Dog dog, InactivePolicy policyEnded, Func<Task> loadParent)
        {
            Dog = dog;
            Policy = policyEnded;
            ProductType = policyEnded.ProductType;
            PolicyNumber = policyEnded.PolicyNumber;
            // The command is rebuilt on every Init, and each one captures the loadParent callback
            // passed to that call.
            GetQuoteCommand = new BaseCommand(async t => await ResetPolicyAndStatus(loadParent));
            // The end date is cut down to year, month and day before being formatted as day, month
            // name and year for the PolicyEndedContent text.
            var date = new Date(policyEnded.EndDate.Year, policyEnded.EndDate.Month, policyEnded.EndDate.Day);
            var value = DateTimeProvider.Get(date, DateTimeViewFormat.DayMonthNameYear);
            Description = string.Format(Resources.InsuranceResources.PolicyEndedContent, value);

            Init(Policy);
        }

        /// <summary>
        /// The delete is awaited before the parent reloads, so the reload should no longer find the
        /// ended policy. If the delete throws, loadParent is not invoked.
        /// </summary>
        private async Task ResetPolicyAndStatus(Func<Task> loadParent)
        {
            // The request is keyed by the current user's id, the dog id stored in Init, and the
            // PolicyNumber set in Init.
            await _insuranceClientApi.DeleteEndedPolicy(_applicationState.UserId, Dog.Id, PolicyNumber);
            await loadParent.Invoke();
        }


        public InactivePolicy Policy { get => GetField<InactivePolicy>(); set => SetField(value); }
        public ICommand GetQuoteCommand { get => GetField<ICommand>(); set => SetField(value); }
    }
}
