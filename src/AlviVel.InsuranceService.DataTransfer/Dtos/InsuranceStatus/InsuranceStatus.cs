/*
 * Abstract root of all dog insurance statuses; the protected constructor lets only derived types
 * build one.
 */
using Newtonsoft.Json;
using AlviVel.Common.Serialisation;

namespace AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus
{
    public abstract class InsuranceStatus
    {
        protected InsuranceStatus()
        {
        }
    }
}
