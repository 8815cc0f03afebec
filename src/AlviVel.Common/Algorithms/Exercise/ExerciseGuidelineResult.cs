/*
 * Pairs a computed exercise guideline and a life stage with an optional overriding goal, where 0
 * means no override.
 */
using AlviVel.Common.Enums;

namespace AlviVel.Common.Algorithms.Exercise
{
    public class ExerciseGuidelineResult
    {
        public ExerciseGuidelineResult(int guideline, LifeStage stage, int overridenGoal)
        {
            Guideline = guideline;
            Stage = stage;
            OverridenGoal = overridenGoal;
        }

        public int Guideline { get; private set; }

        public LifeStage Stage { get; private set; }

        public int OverridenGoal { get; private set; }

        public bool IsOverriden()
        {
            // Any non-zero value, negative included, counts as an override.
            return OverridenGoal != 0;
        }

        public int Goal()
        {
            // e.g. guideline 60 with override 0 gives 60; with override 45 gives 45.
            return IsOverriden() ? OverridenGoal : Guideline;
        }
    }
}
