using AlviVel.Common.Domain;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Time;
using AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus;
using AlviVel.InsuranceService.DataTransfer.Dtos.PolicySale;
using AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse;
using AlviVel.Maybe;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.UI.PageModels.Dogs.Insurance;
using AlviVel.Mobile.UI.Services.Insurance;
using AlviVel.Mobile.UI.ViewModels.Insurance.MainTab;
using AlviVel.Mobile.UI.Views.Library.Pages;
using Address = AlviVel.Mobile.Models.Address;
using Dog = AlviVel.Common.Domain.Dog;

namespace AlviVel.Mobile.UI.ViewModels.Insurance.Component
{
    /// <summary>
    /// Base class for the purchase-flow pages. Every property here is a view onto the shared
    /// InsuranceComponentService, so values set on one page are seen by every other page. Getters
    /// marked with ?. return null before the service is attached, while the others throw.
    /// </summary>
    public abstract class InsuranceComponentContentBaseViewModel
        : ComponentContentBaseViewModel
    {
        /// <summary>
        /// The dog that we're currently getting financial protection for
        /// </summary>
        public Dog Dog => ((InsuranceComponentService)ComponentService)?.Dog;

        /// <summary>
        /// The Quote we obtained previously that we are still showing
        /// </summary>
        public Quote Quote
        {
            get => ((InsuranceComponentService)ComponentService)?.Quote;
            set => ((InsuranceComponentService)ComponentService).Quote = value;
        }

        /// <summary>
        /// The revised Quote we have obtained, with actual start dates or updated pricing
        ///
        /// could be the same as the Quote if they haven't used the dates within it or something like that
        /// </summary>
        public Maybe<Quote> MaybeRevisedQuote
        {
            get => ((InsuranceComponentService)ComponentService)?.MaybeRevisedQuote;
            set => ((InsuranceComponentService)ComponentService).MaybeRevisedQuote = value;
        }

        /// <summary>
        /// The Product Model we've previously obtained - the price will be compared to <see cref="RevisedProductModel"/>
        /// </summary>
        public ProductModel ProductModel
        {
            get => ((InsuranceComponentService)ComponentService)?.ProductModel;
            set => ((InsuranceComponentService)ComponentService).ProductModel = value;
        }

        /// <summary>
        /// The Product Model that AlviVel Insurance Service have created for us that we will buy if we say yes
        ///
        /// this will be compared to <see cref="ProductModel"/> to check for anything that has changed
        /// </summary>
        protected Maybe<ProductModel> RevisedProductModel
        {
            get => ((InsuranceComponentService)ComponentService)?.RevisedProductModel;
            set => ((InsuranceComponentService)ComponentService).RevisedProductModel = value;
        }

        /// <summary>
        /// When we declared to have read and understood the declaration
        /// </summary>
        public Maybe<UtcTime> DeclarationsAgreedToAt
        {
            get => ((InsuranceComponentService)ComponentService)?.DeclarationsAgreedToAt;
            set
            {
                // Writes are skipped while no service is attached. This lets Reset run without
                // throwing.
                if (ComponentService != null) ((InsuranceComponentService)ComponentService).DeclarationsAgreedToAt = value;
            }
        }

        public bool IsPremium => ((InsuranceComponentService) ComponentService).IsPremium;
        
        /// <summary>
        /// Keeps track of what the page state is - is it loading/failed/succeeded/offline
        /// </summary>
        protected ComponentState ComponentState
        {
            // Stored on the page model rather than the service, so each page keeps its own state.
            get => ((InsuranceComponentPageModel)PageModel).ComponentState;
            set => ((InsuranceComponentPageModel)PageModel).ComponentState = value;
        }

        /// <summary>
        /// Our more advanced answers to things like "what will people charge us" or "should this title be shown on the premier screen"
        /// </summary>
        public DisplayableRatingFactors DisplayableRatingFactors
        {
            get => ((InsuranceComponentService)ComponentService)?.DisplayableRatingFactors;
            set => ((InsuranceComponentService)ComponentService).DisplayableRatingFactors = value;
        }

        /// <summary>
        /// The user's address
        ///
        /// if we have to get it and set it it will be here
        /// </summary>
        protected Address UserAddress
        {
            get => ((InsuranceComponentService)ComponentService).UserAddress;
            set => ((InsuranceComponentService)ComponentService).UserAddress = value;
        }

        /// <summary>
        /// The registered abode of the dog as we know it
        /// </summary>
        protected Common.Legacy.DTO.Address DogAddress
        {
            get => ((InsuranceComponentService)ComponentService).DogAddress;
            set => ((InsuranceComponentService)ComponentService).DogAddress = value;
        }

        /// <summary>
        /// Bank info if we have to have payment details, like in Direct Debit
        /// </summary>
        protected PaymentDetails PaymentDetails
        {
            get => ((InsuranceComponentService)ComponentService)?.PaymentDetails;
            set => ((InsuranceComponentService)ComponentService).PaymentDetails = value;
        }

        /// <summary>
        /// The MainTab on to which the Quote HTML will be inserted
        /// </summary>
        protected QuoteViewModel Parent
        {
            get => ((InsuranceComponentService)ComponentService).Parent;
            set => ((InsuranceComponentService)ComponentService).Parent = value;
        }
    }
}
