using System;
using AlviVel.Common.Legacy.Enums;
using AlviVel.Common.Time;

namespace AlviVel.Common.Legacy.DTO
{
    public class Dog : BaseAuditDTO
    {
        public string Name { get; set; }

        public DogBreed Breed { get; set; }

        public bool IsFemale { get; set; }

        public bool Neutered { get; set; }

        public Date BirthDate { get; set; }

        /// <summary>
        /// True when the owner only knows roughly when the dog was born.
        /// </summary>
        public bool BirthDateGuess { get; set; }

        /// <summary>
        /// Held in WeightUnit, not always in kilograms.
        /// </summary>
        public double Weight { get; set; }

        public WeightUnit WeightUnit { get; set; }

        public double IdealWeightKg { get; set; }

        public Date IdealWeightSetAtDate { get; set; }

        public double BaselineWeightKg { get; set; }

        public Date BaselineWeightSetAtDate { get; set; }

        public double InitialWeightKg { get; set; }

        public double ProportionalWeeklyChange { get; set; }

        public string IanaTimeZoneName { get; set; }

        /// <summary>
        /// Null when no monitor is attached.
        /// </summary>
        public Monitor Monitor { get; set; }

        public Guid? ProfilePhotoId { get; set; }

        public Guid? AddressId { get; set; }

        public UtcTime LastSyncTime { get; set; }

        public double OverriddenStrideLengthM { get; set; }

        public UtcTime LastSettingsChange { get; set; }

        public Guid? MembershipId { get; set; }

        public MembershipType MembershipType { get; set; }

        /// <summary>
        /// Zero or less means no override, so the guideline goal applies.
        /// </summary>
        public int OverridenGoal { get; set; }

        public bool IsVisibleInPack { get; set; }
    }
}
