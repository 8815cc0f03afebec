/*
 * Runs the final declaration step: it shows the product's purchase declaration, records when the
 * user agrees and then buys the policy. Ticking agreement both validates the page and stamps the
 * current UTC time into the shared DeclarationsAgreedToAt, which the purchase request sends. A
 * purchase either moves to the success page or marks the page failed with a message.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Shared.Monad;
using AlviVel.Maybe;
using AlviVel.Common.Time;
using AlviVel.InsuranceService.DataTransfer.Dtos.PolicySale;
using AlviVel.Mobile.Connections.API.Insurance;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Insurance;
using AlviVel.Mobile.UI.Views.Library.Pages;

namespace AlviVel.Mobile.UI.ViewModels.Insurance.Component
{
    public class DeclarationViewModel : InsuranceComponentContentBaseViewModel, IDeclarationViewModel, IShowNextInsurancePage
    {
        private readonly ITimeNow _timeNow;
        private readonly IConnectivity _connectivity;
        private readonly IApplicationState _applicationState;
        private readonly IInsuranceClientApi _insuranceClientApi;

        public bool Agreed
        {
            get => GetField<bool>();
            set
            {
                SetField<bool>(value);

                IsValid = value;

                // Agreeing stamps the current UTC time, and withdrawing agreement clears it, so
                // unticking leaves no timestamp behind.
                DeclarationsAgreedToAt = value
                    ? _timeNow.UtcNow.ToMaybe()
                    : Maybe<UtcTime>.Nothing;
            }
        }

        public string Declaration
        {
            get => GetField<string>();
            set => SetField<string>(value);
        }

        public DeclarationViewModel(
            ITimeNow timeNow,
            IConnectivity connectivity,
            IApplicationState applicationState,
            IInsuranceClientApi insuranceClientApi)
        {
            _timeNow = timeNow;
            _connectivity = connectivity;
            _applicationState = applicationState;
            _insuranceClientApi = insuranceClientApi;
        }

        protected override Task Init()
        {
            IsPrimaryButtonVisible = false;

            PageTitle = InsuranceResources.DeclarationHeading;

            // Paragraphs are separated by a blank line, any content wrappers inside them are
            // removed, and one wrapper is put around the whole. For example,
            // "<content>A</content>" and "B" become <content>A, two newlines, B</content>.
            var formattedDeclaration = string.Join(Environment.NewLine + Environment.NewLine, ProductModel.PurchaseDeclaration);

            formattedDeclaration = formattedDeclaration.Replace("<content>", "");
            formattedDeclaration = formattedDeclaration.Replace("</content>", "");

            formattedDeclaration = $"<content>{formattedDeclaration}";
            formattedDeclaration += "</content>";

            Declaration = formattedDeclaration;

            return base.Init();
        }

        public async Task ShowNextPage(IInsuranceComponentService insuranceComponentService)
        {
            // With no connection, no purchase is attempted and the offline view is shown instead.
            if (!_connectivity.IsConnected)
            {
                PageModel?.SetUpOfflineViewWithAdditionalLoading();
                return;
            }

            // When a revised quote is present, it is the one bought instead of the original.
            var quoteToUse = MaybeRevisedQuote.HasValue ? MaybeRevisedQuote.Value : Quote;

            // DeclarationsAgreedToAt must hold a value here; setting Agreed to true provides it.
            var response = await _insuranceClientApi.Purchase(
                _applicationState.UserId,
                Dog.Id,
                new PolicyPurchaseRequest(
                    quoteToUse.QuoteId,
                    DeclarationsAgreedToAt.Value,
                    PaymentDetails));

            if (response.Failed)
            {
                ServerErrorMessage = CommonResources.ErrorPageMessage;

                ComponentState = ComponentState.Failed;

                return;
            }

            switch (response.Data.Value.PolicySaleResponse)
            {
                case SuccessfulPolicySale _:
                    await insuranceComponentService.ShowPage(insuranceComponentService.GetPageModel<PurchaseSuccessViewModel>(), true);

                    // Bank details are cleared only after the success page has been shown.
                    PaymentDetails = null;
                    break;

                case UnsuccessfulPolicySale unsuccessfulPolicySaleResponse:
                    // A refused sale shows the server's own message, while a failed call or an
                    // unrecognised result shows the generic error message.
                    ServerErrorMessage = unsuccessfulPolicySaleResponse.ErrorMessage;

                    ComponentState = ComponentState.Failed;
                    break;

                case UnrecogisedPolicySaleResponse _:
                    ServerErrorMessage = CommonResources.ErrorPageMessage;

                    ComponentState = ComponentState.Failed;
                    break;
            }
        }

        public override void Reset()
        {
            // Setting Agreed to false also marks the page invalid before the shared timestamp is
            // cleared.
            Agreed = false;

            DeclarationsAgreedToAt = Maybe<UtcTime>.Nothing;

            base.Reset();
        }
    }
}
