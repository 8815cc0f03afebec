/*
 * Status for a dog with no policy. Besides the partner info stored by the base, it carries
 * marketing carousel content and the displayed rating factors.
 */
using System.Collections.Generic;
using AlviVel.Common.DataTransferObjects;
using AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse;

namespace AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus
{
    public class NoPolicy : RecognisedInsuranceStatus
    {
        public NoPolicy(List<MarketingMessage> carouselContent, DisplayableRatingFactors ratingFactors,
            PartnerInfo partnerInfo) : base(partnerInfo)
        {
            CarouselContent = carouselContent;
            RatingFactors = ratingFactors;
        }

        /// <summary>
        /// The list is stored by reference, so later changes to the caller's list show here.
        /// </summary>
        public List<MarketingMessage> CarouselContent { get; }

        public DisplayableRatingFactors RatingFactors { get; }
    }
}
