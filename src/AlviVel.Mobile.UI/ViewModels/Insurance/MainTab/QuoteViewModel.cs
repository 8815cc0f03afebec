/*
 * Presents one insurance quote tier for a dog. The abstract QuoteViewModel holds the dog, the
 * quote response and the page model, and its nested Premium and Standard classes choose their
 * product and quote from the shared package. The buy command launches the purchase flow with the
 * tier's quote. The learn-more command pushes a modal that receives both tiers. The tier is
 * decided by whether the instance is Premium. OnAppearing clears the open-flow flags and either
 * asks the page to retry when offline or pushes the learn-more modal. UnableToQuoteViewModel only
 * formats a message naming the dog.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Domain;
using AlviVel.Common.Time;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.PageModels.Dogs.Insurance;
using AlviVel.Mobile.UI.Services.Insurance;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Xamvvm.Core;
using AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse;
using AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus;

namespace AlviVel.Mobile.UI.ViewModels.Insurance.MainTab
{
    public abstract class QuoteViewModel : ViewModel
    {
        private readonly IModalService _modalService;
        private readonly IInsuranceComponentService _insuranceComponentService;
        private readonly DisplayableRatingFactors _displayableRatingFactors;
        private readonly IConnectivity _connectivity;
        public bool CancelQuote { get; set; } = false;

        protected QuoteViewModel(Dog dog,
                                 QuoteResultPageModel pageModel,
                                 SuccessfulQuotePackage quoteResponse,
                                 IModalService modalService,
                                 IInsuranceComponentService insuranceComponentService,
                                 DisplayableRatingFactors displayableRatingFactors,
                                 IConnectivity connectivity)
        {
            _modalService = modalService;
            _insuranceComponentService = insuranceComponentService;
            _displayableRatingFactors = displayableRatingFactors;
            Dog = dog;
            _connectivity = connectivity;
            PageModel = pageModel;
            QuoteResponse = quoteResponse;

            // This empty list is the default; both subclasses replace it with a copy of their
            // product's selling points.
            KeySellingPoints = new List<string>();
            BuyCommand = new BaseCommand(async o => await PushBuyFlow());
            LearnMoreCommand = new BaseCommand(async o => await PushLearnMoreModal());
        }

        private async Task PushLearnMoreModal()
        {
            IsLearnMoreModalOpen = true;
            // The modal gets both tier quotes plus a flag saying which tier this card is, so it
            // can show the two side by side.
            await _modalService.Push<LearnMorePageModel>(pm => pm.Init(QuoteResponse.ProductModel, this is Premium, QuoteResponse.QuotePackage.Premium, QuoteResponse.QuotePackage.Standard));
        }

        private async Task PushBuyFlow()
        {
            IsBuyFlowOpen = true;
            // A Premium instance buys the Premium quote; any other subclass, including Standard,
            // buys the Standard quote.
            var quote = this is Premium ? QuoteResponse.QuotePackage.Premium : QuoteResponse.QuotePackage.Standard;
            // The view model passes itself as the last argument, and Maybe<Quote>.Nothing is
            // passed in the other quote slot.
            await _insuranceComponentService.Launch(Dog, quote, AlviVel.Maybe.Maybe<Quote>.Nothing, QuoteResponse.ProductModel, _displayableRatingFactors, this);
        }

        /// <summary>
        /// Both flags are reset each time the page appears, so after a modal or buy flow closes
        /// they read false again.
        /// </summary>
        public override async void OnAppearing()
        {
            IsLearnMoreModalOpen = false;
            IsBuyFlowOpen = false;
            // With no connection, nothing is pushed and the page model's retry command runs
            // instead. The command is executed with a null parameter.
            if (!_connectivity.IsConnected)
            {
                PageModel.RetryCommand.Execute(null);
                return;
            }
            await _modalService.Push<LearnMorePageModel>(pm => pm.Init(QuoteResponse.ProductModel, this is Premium, QuoteResponse.QuotePackage.Premium, QuoteResponse.QuotePackage.Standard));
        }

        private Dog Dog { get; }
        private SuccessfulQuotePackage QuoteResponse { get; }
        private QuoteResultPageModel PageModel { get; set; }
        public Quote Quote { get; set; }

        public Product Product { get; set; }

        public bool IsBuyFlowOpen { get; set; }
        public bool IsLearnMoreModalOpen { get; set; }

        public List<string> KeySellingPoints { get; set; }
        public ICommand BuyCommand { get; set; }
        public ICommand LearnMoreCommand { get; set; }

        public class Premium : QuoteViewModel
        {
            public Premium(Dog dog,
                           QuoteResultPageModel pageModel,
                           SuccessfulQuotePackage quoteResponse,
                           IModalService modalService,
                           IConnectivity connectivity,
                           IInsuranceComponentService insuranceComponentService,
                           DisplayableRatingFactors displayableRatingFactors) : base(dog, pageModel, quoteResponse, modalService, insuranceComponentService, displayableRatingFactors, connectivity)
            {
                PageModel = pageModel;

                Product = quoteResponse.ProductModel.PremiumProduct;
                Quote = quoteResponse.QuotePackage.Premium;

                // new List copies the product's selling points, so later changes to this list do
                // not touch the product's own collection.
                KeySellingPoints = new List<string>(Product.KeySellingPoints);
            }
        }

        public class Standard : QuoteViewModel
        {
            public Standard(Dog dog,
                            QuoteResultPageModel pageModel,
                            SuccessfulQuotePackage quoteResponse,
                            IModalService modalService,
                            IConnectivity connectivity,
                            IInsuranceComponentService insuranceComponentService,
                            DisplayableRatingFactors displayableRatingFactors) : base(dog, pageModel, quoteResponse, modalService, insuranceComponentService, displayableRatingFactors, connectivity)
            {
                PageModel = pageModel;

                Product = quoteResponse.ProductModel.StandardProduct;
                Quote = quoteResponse.QuotePackage.Standard;

                // The same copy is made for the Standard tier's selling points.
                KeySellingPoints = new List<string>(Product.KeySellingPoints);
            }
        }
    }

    /// <summary>
    /// Text stays null until Init has been called with a dog.
    /// </summary>
    public class UnableToQuoteViewModel : IUnableToQuoteViewModel
    {
        public void Init(Dog dog)
        {
            // The dog's name fills the first placeholder of the UnableToQuoteText resource string.
            Text = string.Format(UI.Resources.InsuranceResources.UnableToQuoteText, dog.Name);
        }

        public string Text { get; set; }
    }
}
