/*
 * Binds the shared polymorphic converter to PolicySaleResponse with its recognised and unrecogised
 * types; it adds no code.
 */
using AlviVel.Common.Serialisation;

namespace AlviVel.InsuranceService.DataTransfer.Dtos.PolicySale
{
    public class PolicySaleResponseJsonConverter :
        SingleAssemblySourcePolymorphicJsonConverter<PolicySaleResponse, RecognisedPolicySaleResponse,
            UnrecogisedPolicySaleResponse>
    {
    }
}
