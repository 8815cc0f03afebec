/*
 * Runs the insurance purchase journey as a sequence of component pages on top of ComponentService.
 * Launch stores the dog, quote and product data as shared state on this service and resets the
 * content view models. It then builds eleven page models in a fixed order, each holding one
 * content view model and a reference back to this service. ShowNextPage lets a content view model
 * that implements IShowNextInsurancePage choose the next step itself. Cancelling resets the view
 * models again.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus;
using AlviVel.InsuranceService.DataTransfer.Dtos.PolicySale;
using AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse;
using AlviVel.Maybe;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.UI.PageModels.Dogs.Insurance;
using AlviVel.Mobile.UI.Pages.Dogs.Insurance;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.ViewModels.Insurance.Component;
using AlviVel.Mobile.UI.ViewModels.Insurance.MainTab;
using AlviVel.Mobile.UI.Views.Library.Pages;
using Dog = AlviVel.Common.Domain.Dog;
using Address = AlviVel.Mobile.Models.Address;

namespace AlviVel.Mobile.UI.Services.Insurance
{
    public class InsuranceComponentService : ComponentService<InsuranceComponentPage, InsuranceComponentPageModel>, IInsuranceComponentService
    {
        public InsuranceComponentService(IModalService modalService, IInsuranceComponentViewModels insuranceComponentViewModels, IConnectivity connectivity)
            : base(modalService, connectivity)
        {
            // The view models are supplied once here and reused on every Launch; the HashSet drops
            // any entry equal to one already added.
            ComponentContentViewModels = new HashSet<ComponentContentBaseViewModel>(insuranceComponentViewModels.GetViewModels());
        }

        /// <summary>
        /// Passes the base page position flags so each page knows whether it is first or last.
        /// </summary>
        protected override async Task PageModelInit(InsuranceComponentPageModel profileComponentPageModel)
        {
            await profileComponentPageModel.Init(IsFirstPage, IsLastPage);
        }

        public async Task Launch(Dog dog, Quote quote, Maybe<Quote> revisedQuote, ProductModel productModel,
            DisplayableRatingFactors displayableRatingFactors, QuoteViewModel parent)
        {
            Dog = dog;
            Quote = quote;
            MaybeRevisedQuote = revisedQuote;
            // Derived from the quote's product type, so quote must not be null.
            IsPremium = quote.ProductType == InsuranceService.DataTransfer.Dtos.Enums.ProductType.Premium;
            ProductModel = productModel;
            DisplayableRatingFactors = displayableRatingFactors;
            // Cleared on each launch, so a new journey starts with no recorded declaration
            // agreement.
            DeclarationsAgreedToAt = Maybe<Common.Time.UtcTime>.Nothing;
            Parent = parent;

            ResetComponentContentViewModels();

            // The order of this list matches the order in which InsuranceComponentViewModels
            // returns its view models.
            PageModels = new List<InsuranceComponentPageModel>
            {
                new InsuranceComponentPageModel(GetComponentContentViewModel<StartBuyJourneyViewModel>(), this),
                new InsuranceComponentPageModel(GetComponentContentViewModel<StartDateViewModel>(), this),
                new InsuranceComponentPageModel(GetComponentContentViewModel<ContactDetailsViewModel>(), this),
                new InsuranceComponentPageModel(GetComponentContentViewModel<SummaryViewModel>(), this),
                new InsuranceComponentPageModel(GetComponentContentViewModel<QuoteReminderViewModel>(), this),
                new InsuranceComponentPageModel(GetComponentContentViewModel<DirectDebitViewModel>(), this),
                new InsuranceComponentPageModel(GetComponentContentViewModel<DeclarationViewModel>(), this),
                new InsuranceComponentPageModel(GetComponentContentViewModel<PurchaseSuccessViewModel>(), this),
                new InsuranceComponentPageModel(GetComponentContentViewModel<PriceChangeAlertViewModel>(), this),
                new InsuranceComponentPageModel(GetComponentContentViewModel<TermsChangeAlertViewModel>(), this),
                new InsuranceComponentPageModel(GetComponentContentViewModel<TooOldAlertViewModel>(), this),
                
            };

            await Init(null);
        }

        /// <summary>
        /// A content view model that implements IShowNextInsurancePage receives this service and
        /// decides where to go next. It can fall back to default navigation through
        /// ShowNextPageFromBase. Other pages use the base behaviour directly.
        /// </summary>
        protected override async Task ShowNextPage()
        {
            if (CurrentPageModel.InsuranceComponentContentBaseViewModel is IShowNextInsurancePage pageModel)
            {
                await pageModel.ShowNextPage(this);
            }
            else
            {
                await base.ShowNextPage();
            }
        }

        private InsuranceComponentPageModel CurrentPageModel
        {
            get => base.CurrentPageModel;
            set => base.CurrentPageModel = value;
        }

        /// <summary>
        /// Calls the base navigation directly and skips the override above. A view model calling
        /// ShowNextPage from its own handler would re-enter the override instead.
        /// </summary>
        public async Task ShowNextPageFromBase()
        {
            await base.ShowNextPage();
        }

        public bool IsPremium { get; set; }
        public Dog Dog { get; set; }
        public Quote Quote { get; set; }
        public Maybe<Quote> MaybeRevisedQuote { get; set; }
        public ProductModel ProductModel { get; set; }
        /// <summary>
        /// Launch does not assign RevisedProductModel, the two addresses or PaymentDetails; they
        /// keep whatever value they were last given.
        /// </summary>
        public Maybe<ProductModel> RevisedProductModel { get; set; }
        public DisplayableRatingFactors DisplayableRatingFactors { get; set; }
        public Address UserAddress { get; set; }
        public Common.Legacy.DTO.Address DogAddress { get; set; }
        public Maybe<Common.Time.UtcTime> DeclarationsAgreedToAt { get; set; }
        public PaymentDetails PaymentDetails { get; set; }

        /// <summary>
        /// Forwards to the base list, which Launch replaces on each run.
        /// </summary>
        public List<InsuranceComponentPageModel> PageModels
        {
            get => base.PageModels;
            set => base.PageModels = value;
        }

        /// <summary>
        /// The content view models are reset on cancel as well as at each Launch.
        /// </summary>
        public override async Task InvokeCancel()
        {
            ResetComponentContentViewModels();
            base.InvokeCancel();
        }

        public QuoteViewModel Parent { get; set; }
    }
}
