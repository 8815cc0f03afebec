/*
 * Builds the localised goal-streak title in two steps: it resolves a day-count string from the
 * awards resources, then passes that string as the argument of the title resource.
 */
using AlviVel.Common.Localisation;
using AlviVel.Common.NullGuard;
using AlviVel.Common.Support.Naming;

namespace AlviVel.Common.Awards
{    
    public class GoalStreakFormatter : IGoalStreakFormatter
    {
        private readonly ILocalisationProvider _localisationProvider;

        public GoalStreakFormatter([NotNull] ILocalisationProvider localisationProvider)
        {
            _localisationProvider = localisationProvider;
        }

        [NotNullReturn]
        public LocalisedString Format(int days)
        {
            // The key is built from the number, so 7 gives "Days7"; the number is not
            // range-checked, so every int produces a key.
            var dayString = new LocalisedString(
                _localisationProvider, AwardsResource($"Days{days}"));
            return new LocalisedString(_localisationProvider,
                AwardsResource("GoalStreakTitle"), dayString);
        }

        private static ResourceIdentifier AwardsResource(string key)
        {
            return new ResourceIdentifier(
                new IdentifierString("AwardsResources"),
                new IdentifierString(key)
            );
        }
    }
}
