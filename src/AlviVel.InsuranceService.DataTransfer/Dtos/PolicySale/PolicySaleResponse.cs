/*
 * Abstract root of purchase outcomes; only subclasses can call its protected constructor.
 */
using Newtonsoft.Json;
using AlviVel.Common.Serialisation;

namespace AlviVel.InsuranceService.DataTransfer.Dtos.PolicySale
{
    public abstract class PolicySaleResponse
    {
        protected PolicySaleResponse()
        {
        }
    }
}
