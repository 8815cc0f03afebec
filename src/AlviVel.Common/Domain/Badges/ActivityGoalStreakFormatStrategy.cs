/*
 * Builds the localised description for a goal-streak badge: a resource key is picked from the
 * badge's sequence key base and the dog, localised, and filled with the dog's name, the input's
 * third value and the badge target read as an integer.
 */
using System;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Badges;
using AlviVel.Common.Localisation;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Typing;

namespace AlviVel.Common.Domain.Badges
{
    public class ActivityGoalStreakFormatStrategy : BadgeDescriptionFormatStrategy
    {
        public ActivityGoalStreakFormatStrategy(ILocalisationProvider localisationProvider)
            : base(localisationProvider)
        {
            if (localisationProvider == null)
                throw new ArgumentNullException(nameof(localisationProvider));
        }

        public override string Format((Dog dog, Badge badge, string title) input)
        {
            // The tuple's third element, named title in the signature, is used as the date range
            // and fills placeholder {1}.
            var(dog, badge, dateRange) = input;

            int streakScore = badge.Target.As<int>();
            var key = ResourceKeyForGender(badge.Text.SequenceDescriptionKeyBase, dog);
            var badgeResource = BadgeResource(key);

            return string.Format(LocalisationProvider.Localise(badgeResource),
                dog.Name,
                dateRange,
                streakScore);
        }
    }
}
