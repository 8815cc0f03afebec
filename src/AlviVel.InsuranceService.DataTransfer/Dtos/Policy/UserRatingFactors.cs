/*
 * Positional record of a user's name, mobile number and address, compared by value.
 */
namespace AlviVel.InsuranceService.DataTransfer.Dtos.Policy;

public record UserRatingFactors(
    string FirstName,
    string LastName,
    string MobileNumber,
    string FormattedAddress
);
