/*
 * Three policy states; as a plain enum they take the values 0, 1 and 2 in declared order.
 */
namespace AlviVel.InsuranceService.DataTransfer.Dtos.Enums
{
    public enum PolicyStatus
    {
        Active,
        Inactive,
        TechnicalProblem
    }
}
