using Newtonsoft.Json;

namespace AlviVel.Common.DataTransferObjects.Food
{
    /// <summary>
    /// The characterisation of a Dog's age
    /// </summary>
    public class Age
    {
        /// <summary>
        /// Creates an instance of Age from a number of months old
        /// </summary>
        /// <param name="months">
        /// The number of months old to instantiate the <see cref="Age"/> with
        /// </param>
        /// <returns>
        /// An instance of <see cref="Age"/> whose total months old (months + 12 * years) is equal to the given number
        /// </returns>
        public static Age FromMonths(int months)
            => new Age
            {
                Years = months / 12,
                Months = months % 12
            };

        /// <summary>
        /// The number of years old this age is
        /// </summary>
        public int Years { get; set; }

        /// <summary>
        /// The extra number of months old this age is
        /// </summary>
        public int Months { get; set; }

        /// <summary>
        /// The number of total months old this age is
        /// </summary>
        [JsonIgnore]
        public int InMonths => Years * 12 + Months;
    }
}
