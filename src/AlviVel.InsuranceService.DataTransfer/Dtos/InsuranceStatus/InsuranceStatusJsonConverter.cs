/*
 * Binds the shared polymorphic converter to InsuranceStatus, with the recognised and unrecognised
 * status types as its arguments; it adds no code.
 */
using AlviVel.Common.Serialisation;

namespace AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus
{
    public class InsuranceStatusJsonConverter :
        SingleAssemblySourcePolymorphicJsonConverter<InsuranceStatus, RecognisedInsuranceStatus,
            UnrecognisedInsuranceStatus>
    {
    }
}
