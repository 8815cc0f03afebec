/*
 * Base for strategies that turn an input into display text. It gives subclasses the localisation
 * provider and helpers that build resource identifiers in the badge and unit-of-measure resource
 * sets.
 */
using AlviVel.Common.Localisation;
using AlviVel.Common.Support.Naming;

namespace AlviVel.Common.Domain.Badges.Text
{
    public abstract class TextFormatStrategy<T>
    {
        protected readonly ILocalisationProvider LocalisationProvider;

        public abstract string Format(T input);

        protected TextFormatStrategy(ILocalisationProvider localisationProvider)
        {
            LocalisationProvider = localisationProvider;
        }

        protected ResourceIdentifier BadgeResource(IdentifierString key)
        {
            return new ResourceIdentifier(
                new IdentifierString("BadgeResources"),
                key
            );
        }

        protected ResourceIdentifier UnitOfMeasureResource(IdentifierString key)
        {
            return new ResourceIdentifier(
                new IdentifierString("UnitOfMeasureResources"),
                key
            );
        }

        protected IdentifierString ResourceKeyForGender(
            IdentifierString resourceKeyBase, Dog dog)
        {
            // Any gender other than Female maps to "Male", so a base key "Title" becomes
            // "TitleFemale" or "TitleMale".
            var gender = dog.Gender == Enums.Gender.Female ? "Female" : "Male";
            return resourceKeyBase + gender;
        }
    }
}
