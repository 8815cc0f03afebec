/*
 * Builds a badge description that states a distance in the user's preferred unit. It reads the
 * badge target as a Distance and converts it to the localisation provider's unit. It rounds the
 * result to one decimal and adds the localised unit name. It then puts the dog's name, the
 * localised instance text and that figure into a localised template chosen from the badge's
 * description key and the dog.
 */
using System;
using AlviVel.Common.Localisation;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Common.Domain.Badges
{
    public class DistanceDiscriptionFormatStrategy : BadgeDescriptionFormatStrategy
    {
        private readonly IdentifierString kilometreResourceKey;
        private readonly IdentifierString mileResourceKey;
        
        public DistanceDiscriptionFormatStrategy(ILocalisationProvider localisationProvider) : base(localisationProvider)
        {
            if (localisationProvider == null)
            {
                throw new ArgumentNullException(nameof(localisationProvider));
            }

            kilometreResourceKey = new IdentifierString("Kilometre");
            mileResourceKey = new IdentifierString("MilePlural");
        }

        /// <summary>
        /// The third tuple element is deconstructed as dogGender and not used again.
        /// </summary>
        public override string Format((Dog dog, Badge badge, string title) input)
        {
            var (dog, badge, dogGender) = input;

            var range = badge.Target.As<Distance>();

            // Only Kilometre selects the kilometre key; any other DistanceUnit falls through to
            // the mile key.
            var unitOfMeasureResourceIdentifier = UnitOfMeasureResource(
                LocalisationProvider.DistanceUnit == DistanceUnit.Kilometre
                    ? kilometreResourceKey
                    : mileResourceKey);

            var unit = LocalisationProvider.Localise(unitOfMeasureResourceIdentifier);

            // Midpoints round away from zero, so 2.25 gives 2.3, where banker's rounding would
            // give 2.2.
            var measurement = Math.Round(range.In(LocalisationProvider.DistanceUnit), 1, MidpointRounding.AwayFromZero);

            // Interpolation formats the number with the current culture, so its decimal separator
            // follows that culture.
            var formattedRange = $"{measurement} {unit}";

            var bodyResourceKey = ResourceKeyForGender(badge.Text.SequenceDescriptionKeyBase, dog);
            var bodyResource = BadgeResource(bodyResourceKey);
            var template = LocalisationProvider.Localise(bodyResource);
            
            // Takes Value of the optional instance body key, so badges formatted here need that
            // key set.
            var instanceValueResourceIdentifier = BadgeResource(badge.Text.InstanceBodyKeyBase.Value);
            var instanceValue = LocalisationProvider.Localise(instanceValueResourceIdentifier);
            
            // The localised template uses {0} for the dog name, {1} for the instance text and {2}
            // for the distance with its unit.
            return string.Format(template, dog.Name, instanceValue, formattedRange);
        }
    }
}
