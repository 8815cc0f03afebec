/*
 * Declares an async Init taking a dog, partner info and a NoPolicy status; the PartnerInfo alias
 * pins that name to the Dtos type over any same-named type from the imported namespaces.
 */
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus;
using AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse;
using PartnerInfo = AlviVel.InsuranceService.DataTransfer.Dtos.PartnerInfo;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Insurance
{
    public interface IQuoteResultPageModel
    {
        Task Init(Dog dog, PartnerInfo partnerInfo, NoPolicy noPolicyStatus);
    }
}
