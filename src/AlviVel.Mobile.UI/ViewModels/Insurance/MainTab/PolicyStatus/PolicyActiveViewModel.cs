/*
 * Builds what the screen shows for a dog whose policy is still active. Init chooses a title from
 * the product type and whether the policy renews. It formats the renewal or end date into a
 * description, then calls the base Init to set up the document commands. The constructor wires
 * three commands: one opens the video-vet link, and two push a warning modal before editing dog or
 * user details. Init must run before either update command fires, because the modal reads the
 * policy wording from Policy.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Domain;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Mobile.UI.PageModels.Dogs.Insurance;
using AlviVel.Mobile.UI.Services.Localize.Time;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.UI.OpenUrl;
using AlviVel.Mobile.UI.Utilities;
using AlviVel.Xamvvm.Core;
using static AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus.Policy.Detailed;
using AlviVel.InsuranceService.DataTransfer.Dtos.Enums;

namespace AlviVel.Mobile.UI.ViewModels.Insurance.MainTab.PolicyStatus
{
    public class PolicyActiveViewModel : PolicyStatusBaseViewModel, IPolicyActiveViewModel
    {
        private readonly IModalService _modalService;
        private readonly IOpenUrlService _openUrlService;

        public PolicyActiveViewModel(IModalService modalService,
                                     ILocalisedDateTimeProvider localisedDateTimeProvider,
                                     IScheduleHandler scheduleHandler,
                                     IOpenUrlService openUrlService,
                                     ILogger logger) : base(localisedDateTimeProvider, scheduleHandler, logger)
        {
            _modalService = modalService;
            _openUrlService = openUrlService;

            // Each lambda awaits its task, so the command's handler completes only after the link
            // opens or the modal push finishes.
            BookVideoVetCallCommand = new BaseCommand(async t => await OpenVideoVet());
            // true marks a dog-details edit and false a user-details edit; OpenPreWarningModal
            // forwards the flag to the warning page.
            UpdateDogDetailsCommand = new BaseCommand(async t => await OpenPreWarningModal(true));
            UpdateUserDetailsCommand = new BaseCommand(async t => await OpenPreWarningModal(false));
        }

        public void Init(Dog dog, ActivePolicy policy)
        {
            Policy = policy;
            ProductType = Policy.ProductType;
            PolicyNumber = Policy.PolicyNumber;

            // Both branches use the same two format strings; only the product label differs. For
            // example, a Premium policy that renews uses the insured title with the dog's name and
            // ProductType.Premium.Value, and a non-renewing one uses the ending title. Any type
            // other than Premium gets the Standard label.
            Title = ProductType == ProductType.Premium
                ? Policy.IsRenewing
                    ? string.Format(UI.Resources.InsuranceResources.PolicyActiveInsuredTitle, dog.Name, ProductType.Premium.Value)
                    : string.Format(UI.Resources.InsuranceResources.PolicyActiveEndingTitle, dog.Name, ProductType.Premium.Value)
                : Policy.IsRenewing
                ? string.Format(UI.Resources.InsuranceResources.PolicyActiveInsuredTitle, dog.Name, ProductType.Standard.Value)
                : string.Format(UI.Resources.InsuranceResources.PolicyActiveEndingTitle, dog.Name, ProductType.Standard.Value);

            // A renewing policy shows its next renewal date and an ending policy shows its end
            // date, so the same date slot serves both descriptions.
            var anniversary = Policy.IsRenewing ? Policy.RenewalDate : Policy.EndDate;
            // Only year, month and day are copied into a Date, so any time-of-day part is dropped
            // before it is formatted as day, month name and year.
            var date = DateTimeProvider.Get(new Date(anniversary.Year, anniversary.Month, anniversary.Day), DateTimeViewFormat.DayMonthNameYear);

            Description = Policy.IsRenewing
                ? string.Format(UI.Resources.InsuranceResources.PolicyActiveRenewalDateText, date)
                : string.Format(UI.Resources.InsuranceResources.PolicyActiveEndDateText, date);

            // The base Init runs last, after Policy has been assigned. It builds the schedule and
            // policy-document commands and refreshes DisplayDocuments.
            Init(Policy);
        }

        private async Task OpenVideoVet()
        {
            await _openUrlService.InsuranceVideoVet();
        }

        private async Task OpenPreWarningModal(bool isUpdatingDog)
        {
            // Policy.FullPolicyWording is read when the command runs, so Policy must already have
            // been set by Init.
            await _modalService.Push<PreEditWarningPageModel>(pm => pm.Init(isUpdatingDog, Policy.FullPolicyWording));
        }

        public string Title { get => GetField<string>(); set => SetField(value); }
        public ActivePolicy Policy { get => GetField<ActivePolicy>(); set => SetField(value); }

        public ICommand BookVideoVetCallCommand { get; }
        public ICommand UpdateDogDetailsCommand { get; }
        public ICommand UpdateUserDetailsCommand { get; }
    }
}
