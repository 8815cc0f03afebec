/*
 * A modal page model that shows a dog's rating factors and a purchase declaration before its
 * insurance quote is revealed. Init must run first: it stores the dog, the quote, and the parent
 * QuoteResultPageModel that receives state back. It also builds the declaration text and the
 * policy-wording command. Ticking Agreed enables the reveal button and records the time of
 * agreement. RevealQuote sends that time to the insurance API when the phone is online and closes
 * the modal only if the audit confirms it. Cancelling or editing the dog profile instead marks the
 * parent as cancelled and reloading before the modal is popped.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Domain;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Time;
using AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus;
using AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse;
using AlviVel.Mobile.Connections.API.Insurance;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Mobile.UI.Services.State;
using AlviVel.Mobile.UI.Services.UI.OpenUrl;
using AlviVel.Xamvvm.Core;
using AlviVel.Sdk.Configuration;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Insurance
{
    public class InformationCheckPageModel : AlviVelPageModel
    {
        private readonly ITimeNow _timeNow;
        private readonly IModalService _modalService;
        private readonly IConnectivity _connectivity;
        private readonly IOpenUrlService _openUrlService;
        private readonly IDogProfileLauncher _dogProfileLauncher;
        private readonly IInsuranceClientApi _insuranceClientApi;

        public InformationCheckPageModel(
            ITimeNow timeNow,
            IModalService modalService,
            IConnectivity connectivity,
            IOpenUrlService openUrlService,
            IDogProfileLauncher dogProfileLauncher,
            IInsuranceClientApi insuranceClientApi)
        {
            _timeNow = timeNow;
            _modalService = modalService;
            _connectivity = connectivity;
            _openUrlService = openUrlService;
            _dogProfileLauncher = dogProfileLauncher;
            _insuranceClientApi = insuranceClientApi;

            // Starts as Complete so no loading indicator shows until RevealQuote sets Loading.
            CurrentLoadingState = LoadingState.Complete;

            CancelCommand = new BaseCommand(HideQuoteAndPopModal);

            EditDogProfileCommand = new BaseCommand(EditDogProfile);

            RevealQuoteCommand = new BaseCommand(RevealQuote);
        }

        /// <summary>
        /// Shared by CancelCommand and EditDogProfile. The parent is flagged as cancelled and set
        /// to Loading, and its OnAppearing is re-run before the pop, so it refreshes its own state
        /// as the modal closes. Needs Init to have set QuoteResultPageModel first.
        /// </summary>
        private async Task HideQuoteAndPopModal(object _)
        {
            QuoteResultPageModel.CancelQuoteFromInformationCheck = true;
            QuoteResultPageModel.CurrentLoadingState = LoadingState.Loading;
            QuoteResultPageModel.IsInformationCheckOpen = false;
            QuoteResultPageModel.OnAppearing();
            await _modalService.Pop();
        }

        public void Init(Dog dog,
            QuoteResultPageModel parent,
            DisplayableRatingFactors displayableRatingFactors,
            SuccessfulQuotePackage quoteResponse)
        {
            DisplayableRatingFactors = displayableRatingFactors;
            Dog = dog;
            QuoteResponse = quoteResponse;
            QuoteResultPageModel = parent; // this is used to pass the state back to the quote result page when the modal is popped
            
            // The link is captured by the command's lambda. DocumentPresent lets the view hide the
            // button when there is no link, since the command is still created when the link is
            // null.
            var link = quoteResponse.QuotePackage.Premium.FullPolicyWording;
            DocumentPresent = link != null;
            FullPolicyWordingCommand = new BaseCommand(_ => _openUrlService.OpenOnDevice(link));

            // Declaration paragraphs are joined with a blank line between them, and any existing
            // content tags are stripped so the result has exactly one wrapping pair; for example,
            // ["A", "<content>B</content>"] becomes "<content>A" + two newlines + "B</content>".
            var declaration = string.Join(Environment.NewLine + Environment.NewLine, quoteResponse.ProductModel.PurchaseDeclaration);
            declaration = declaration.Replace("<content>", "");
            declaration = declaration.Replace("</content>", "");

            declaration = "<content>" + declaration;
            declaration += "</content>";

            Declaration = declaration;
        }

        private async Task RevealQuote(object _)
        {
            CurrentLoadingState = LoadingState.Loading;
            // Keeps the loading state on screen for at least the configured minimum, even when the
            // call returns at once.
            await Task.Delay(TimingConfiguration.Loading.MinimumLoadStateVisibility);

            if (_connectivity.IsConnected)
            {
                // Sends the time stored by the last change to Agreed, not the time of this tap.
                var auditResult = await _insuranceClientApi.AuditPreQuoteDeclarationAgreedTo(
                    Dog.Id,
                    new PreQuoteDeclaration(PreQuoteDeclarationAgreedToAt));

                // Both the call and the returned flag must succeed; a false flag falls through and
                // is reported as ServerUnreachable, the same as a failed call.
                if (auditResult.Succeeded && auditResult.Data.Value)
                {
                    // The parent is told the check is closed, but unlike the cancel path it is not
                    // set to reload.
                    QuoteResultPageModel.IsInformationCheckOpen = false;
                    await _modalService.Pop();

                    CurrentLoadingState = LoadingState.Complete;
                    return;
                }

                FailureReason = LoadingFailureReason.ServerUnreachable;
            }
            else
            {
                FailureReason = LoadingFailureReason.PhoneOffline;
            }

            // Both failure branches end here with the modal still open, so the user can try again.
            CurrentLoadingState = LoadingState.Failed;
        }

        /// <summary>
        /// The modal is closed through the cancel path first, so the dog profile opens only after
        /// the parent has been flagged and refreshed.
        /// </summary>
        private async Task EditDogProfile(object o)
        {
            await HideQuoteAndPopModal(o);
            
            await _dogProfileLauncher.OpenDogProfileOfCurrentDog();
        }

        public Dog Dog
        {
            get => GetField<Dog>();
            set => SetField(value);
        }

        public DisplayableRatingFactors DisplayableRatingFactors
        {
            get => GetField<DisplayableRatingFactors>();
            set => SetField(value);
        }

        public LoadingState CurrentLoadingState
        {
            get => GetField<LoadingState>();
            set => SetField(value);
        }

        public LoadingFailureReason FailureReason
        {
            get => GetField<LoadingFailureReason>();
            set => SetField(value);
        }

        public bool Agreed
        {
            get => GetField<bool>();
            set
            {
                // Each set, including unticking, enables or disables reveal to match and
                // overwrites the agreement time with the current UTC time.
                SetField(value);

                RevealQuoteEnabled = value;
                PreQuoteDeclarationAgreedToAt = _timeNow.UtcNow;
            }
        }

        public bool RevealQuoteEnabled
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public string Declaration
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public bool DocumentPresent
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        /// <summary>
        /// A plain property that raises no change notification; only RevealQuote reads it.
        /// </summary>
        public UtcTime PreQuoteDeclarationAgreedToAt { get; set; }

        public SuccessfulQuotePackage QuoteResponse
        {
            get => GetField<SuccessfulQuotePackage>();
            set => SetField(value);
        }

        public ICommand FullPolicyWordingCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        /// <summary>
        /// Set by Init and used by the cancel and reveal paths to update the parent.
        /// </summary>
        public QuoteResultPageModel QuoteResultPageModel { get; set; }

        public ICommand EditDogProfileCommand { get; }

        public ICommand RevealQuoteCommand { get; }
    }
}
