/*
 * Statuses for a dog the partner will not cover, split by reason into three nested subclasses:
 * TooYoung, TooOld and ExcludedBreed. They add nothing beyond their type, so the reason is told by
 * the type and not by a field. Each one passes partner info and a description string up to this
 * base.
 */
using AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse;

namespace AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus
{
    public abstract class InvalidDog : RecognisedInsuranceStatus
    {
        /// <summary>
        /// This constructor is public, but the class is abstract, so it runs only through a
        /// subclass's base call.
        /// </summary>
        public InvalidDog(PartnerInfo partnerInfo, string invalidDogDescription) : base(partnerInfo)
        {
            InvalidDogDescription = invalidDogDescription;
        }

        public string InvalidDogDescription { get; }

        public class TooYoung : InvalidDog
        {
            public TooYoung(PartnerInfo partnerInfo, string invalidDogDescription) : base(partnerInfo,
                invalidDogDescription)
            {
            }
        }

        public class TooOld : InvalidDog
        {
            public TooOld(PartnerInfo partnerInfo, string invalidDogDescription) : base(partnerInfo,
                invalidDogDescription)
            {
            }
        }

        public class ExcludedBreed : InvalidDog
        {
            public ExcludedBreed(PartnerInfo partnerInfo, string invalidDogDescription) : base(partnerInfo,
                invalidDogDescription)
            {
            }
        }
    }
}
