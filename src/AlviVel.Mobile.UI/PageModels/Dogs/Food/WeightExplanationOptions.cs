/*
 * Turns a recommendation's weight explanation value into five separate flags, one for each named
 * case. Each flag compares the same value, so at most one is true, and none is true for a value
 * outside these five.
 */
using AlviVel.Common.DataTransferObjects.Food;
using AlviVel.Common.Enums.Food;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Food
{
    public class WeightExplanationOptions
    {
        public WeightExplanationOptions(FoodRecipeRecommendation recommendation)
        {
            // All flags are computed once here and cannot be changed afterwards.
            OverIdealButFar = recommendation.Info.WeightExplanation == WeightExplanation.OverIdealButFar;
            OverIdealButClose = recommendation.Info.WeightExplanation == WeightExplanation.OverIdealButClose;
            Ideal = recommendation.Info.WeightExplanation == WeightExplanation.Ideal;
            UnderIdeal = recommendation.Info.WeightExplanation == WeightExplanation.UnderIdeal;
            IdealWeightNotSet = recommendation.Info.WeightExplanation == WeightExplanation.IdealWeightNotSet;
        }

        public bool OverIdealButFar { get; }
        public bool OverIdealButClose { get; }
        public bool Ideal { get; }
        public bool UnderIdeal { get; }
        public bool IdealWeightNotSet { get; }
    }
}
