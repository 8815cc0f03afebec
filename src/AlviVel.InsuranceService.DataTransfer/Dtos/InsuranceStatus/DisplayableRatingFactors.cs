/*
 * Read-only set of rating details carried by a NoPolicy status. Every value is stored as passed,
 * with date of birth and sex left as text.
 */
using Newtonsoft.Json;
using AlviVel.Maybe;

namespace AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus
{
    public class DisplayableRatingFactors
    {
        public DisplayableRatingFactors(string name, string breedName, string dateOfBirth, string sex, Maybe<string> postcode)
        {
            Name = name;
            BreedName = breedName;
            DateOfBirth = dateOfBirth;
            Sex = sex;
            Postcode = postcode;
        }

        public string Name { get; }

        public string BreedName { get; }

        public string DateOfBirth { get; }

        public string Sex { get; }

        /// <summary>
        /// The only optional value in this type.
        /// </summary>
        public Maybe<string> Postcode { get; }
    }
}
