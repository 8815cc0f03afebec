/*
 * Checks the fields of a dog profile one at a time. Each Validate method returns the shared
 * ValidationResult.Valid on success, or a new failing result with a resource message. On failure
 * it also adds one to the inherited TotalErrors. Nothing here lowers that count, so it sums
 * failures over every call on one instance, including repeated calls for the same field, on top of
 * the count a constructor started with.
 */
using System;
using AlviVel.Common.Legacy.Enums;
using AlviVel.Common.Time;
using AlviVel.Mobile.Resources;

namespace AlviVel.Mobile.Validators
{
    public class DogValidator : BaseValidator
    {
        public DogValidator() { }

        /// <summary>
        /// The given count becomes the starting error total through the base constructor.
        /// </summary>
        public DogValidator(int initialErrors) : base(initialErrors) { }

        /// <summary>
        /// Passing false starts the validator at one error, so Valid is false from the beginning.
        /// </summary>
        public DogValidator(bool valid)
        {
            if (!valid) TotalErrors = 1;
        }

        public ValidationResult ValidateName(String name)
        {
            var result = ValidationResult.Valid;

            // Blank or whitespace-only names fail as empty. The length check is reached only for
            // names with visible text, and a name of exactly 50 characters passes.
            if (string.IsNullOrWhiteSpace(name))
            {
                result = new ValidationResult { IsValid = false, Message = ValidatorResources.DogNameError };
                TotalErrors++;
            }
            else if (name.Length > 50)
            {
                result = new ValidationResult { IsValid = false, Message = ValidatorResources.DogNameTooLongError };
                TotalErrors++;
            }

            return result;
        }

        public ValidationResult ValidateGender(bool? gender)
        {
            var result = ValidationResult.Valid;

            // Only a missing choice fails; true and false are both accepted.
            if (!gender.HasValue)
            {
                result = new ValidationResult { IsValid = false, Message = ValidatorResources.DogGenderError };
                TotalErrors++;
            }

            return result;
        }

        public ValidationResult ValidateNeutered(bool? neutered)
        {
            var result = ValidationResult.Valid;

            if (!neutered.HasValue)
            {
                result = new ValidationResult { IsValid = false, Message = ValidatorResources.DogNeuteredError };
                TotalErrors++;
            }

            return result;
        }

        public ValidationResult ValidateBirthdate(int birthDay, int birthMonth, int birthYear, Date dateToday)
        {
            var result = ValidationResult.Valid;

            // A zero in any part means that part was never chosen.
            if (birthDay == 0 || birthMonth == 0 || birthYear == 0)
            {
                result = new ValidationResult { IsValid = false, Message = ValidatorResources.DogBirthDateErrorEmpty };
                TotalErrors++;
            }
            else if (birthYear > dateToday.Year ||
                     (birthYear    == dateToday.Year && birthMonth                        > dateToday.Month) ||
                     (birthYear    == dateToday.Year && birthMonth == dateToday.Month && birthDay > 1 && (birthDay - 1) > dateToday.Day))
            {
                // The day test allows one day ahead. With today 10 March 2024, a birth date of 11
                // March passes (10 > 10 is false), but 12 March fails. Day 1 of the current month
                // never counts as future.
                result = new ValidationResult { IsValid = false, Message = ValidatorResources.DogBirthDateErrorFuture };
                TotalErrors++;
            }

            return result;
        }

        public ValidationResult ValidateWeight(double weight, WeightUnit weightUnit)
        {
            var result = ValidationResult.Valid;

            // Values below 0.1 are treated as not entered, whatever the unit.
            if (weight < 0.1)
            {
                // Negative values also land here, so they are reported as not entered rather than
                // too light.
                result = new ValidationResult { IsValid = false, Message = ValidatorResources.DogWeightErrorEmpty };
                TotalErrors++;
            }
            else if ((weight < 1   && weightUnit == WeightUnit.Kilogram) ||
                     (weight < 2.2 && weightUnit == WeightUnit.Pound))
            {
                // The pound limits of 2.2 and 330 are about the kilogram limits of 1 and 150
                // converted. A unit other than these two only gets the 0.1 check.
                result = new ValidationResult { IsValid = false, Message = ValidatorResources.DogWeightErrorLight };
                TotalErrors++;
            }
            else if ((weight > 150 && weightUnit == WeightUnit.Kilogram) ||
                     (weight > 330 && weightUnit == WeightUnit.Pound))
            {
                result = new ValidationResult { IsValid = false, Message = ValidatorResources.DogWeightErrorHeavy };
                TotalErrors++;
            }

            return result;
        }

        public ValidationResult ValidateIdealWeight(string rawWeightValueString, double weight, string weeklyWeightChange)
        {
            var result = ValidationResult.Valid;

            // A missing weekly change fails without a message, and that failure takes priority
            // over the weight check.
            if (String.IsNullOrWhiteSpace(weeklyWeightChange))
            {
                result = new ValidationResult { IsValid = false };
                TotalErrors++;
            }
            else if (!string.IsNullOrWhiteSpace(rawWeightValueString) && weight < 0.1)
            {
                // The weight is checked only when raw text was entered, so a blank raw string with
                // weight 0 passes, while non-blank text with a weight below 0.1 fails.
                result = new ValidationResult { IsValid = false, Message = ValidatorResources.IdealWeightErrorTooLow };
                TotalErrors++;
            }

            return result;
        }
    }
}
