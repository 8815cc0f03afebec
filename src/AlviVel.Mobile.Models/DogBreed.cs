using AlviVel.Mobile.Models.Base;

namespace AlviVel.Mobile.Models
{
    /// <summary>
    /// A stored dog breed. Settings holds the monitor settings bytes written to a monitor worn by a
    /// dog of this breed.
    /// </summary>
    public class DogBreed : AlviVelBaseModel
    {
        public string Name { get; set; }

        public string Family { get; set; }

        public int MinimumLifespanYr { get; set; }

        public int MaximumLifespanYr { get; set; }

        public int MinimumSizeCm { get; set; }

        public int MaximumSizeCm { get; set; }

        public int MinimumWeightKg { get; set; }

        public int MaximumWeightKg { get; set; }

        public int DailyExerciseMinutes { get; set; }

        public double DefaultStrideLengthM { get; set; }

        public byte[] Settings { get; set; }

        public int AdultFromAgeInMonths { get; set; }

        public int SeniorFromAgeInMonths { get; set; }
    }
}
