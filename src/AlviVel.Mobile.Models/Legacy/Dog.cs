/*
 * SQLite row for a dog keyed by DogId, with profile fields kept as plain strings and numbers, a
 * goal override where zero means none, and a Clone that copies every property into a new instance.
 */
using System;
using SQLite;

namespace AlviVel.Mobile.Models.Legacy
{
    /// <summary>
    /// Data Model for a dog.
    /// </summary>
    public class Dog
    {
        [PrimaryKey]
        public string DogId
        {
            get; set;
        }

        public string UserId
        {
            get; set;
        }

        public string Name
        {
            get; set;
        }

        public string BreedId
        {
            get; set;
        }

        public string Gender
        {
            get; set;
        }

        public double Weight
        {
            get; set;
        }

        public string WeightUnit
        {
            get; set;
        }

        public DateTime BirthDate
        {
            get; set;
        }

        public string Neutered
        {
            get; set;
        }

        public bool IsFemale()
        {
            // Exact, case-sensitive match, so "Female" or a null Gender gives false.
            return Gender == "female";
        }

        public int OverridenGoal
        {
            get; set;
        }

        public bool IsOverriden()
        {
            // Zero is the value meaning no override, and ResetGoal writes that same value, so a
            // goal of zero can't be held as an override.
            return OverridenGoal != 0;
        }

        public void ResetGoal()
        {
            OverridenGoal = 0;
        }

        public bool Deleted
        {
            get; set;
        }

        public DateTime UpdateTime
        {
            get; set;
        }

        /// <summary>
        /// Copies all twelve properties; each is a string, number, bool or DateTime, so edits to
        /// the clone don't reach the source.
        /// </summary>
        public Dog Clone()
        {
            Dog result = new Dog
            {
                DogId = DogId,
                UserId = UserId,
                Name = Name,
                BreedId = BreedId,
                Gender = Gender,
                Weight = Weight,
                WeightUnit = WeightUnit,
                BirthDate = BirthDate,
                Neutered = Neutered,
                OverridenGoal = OverridenGoal,
                Deleted = Deleted,
                UpdateTime = UpdateTime
            };

            return result;
        }
    }
}
