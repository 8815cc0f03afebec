/*
 * Holds rating factors as display strings, each set once by the constructor without checks.
 */
using AlviVel.Maybe;

namespace AlviVel.InsuranceService.DataTransfer.Dtos
{
    public class DisplayableRatingFactors
    {
        public DisplayableRatingFactors(string name, string breedName, string dateOfBirth, string sex,
            Maybe<string> postcode)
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
        /// Unlike the other four values, the postcode is optional and may hold no value.
        /// </summary>
        public Maybe<string> Postcode { get; }
    }
}
