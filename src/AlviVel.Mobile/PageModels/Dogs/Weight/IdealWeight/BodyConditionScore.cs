/*
 * Three weight categories from under to over, with UnderWeight as the zero default.
 */
namespace AlviVel.Mobile.PageModels.Dogs.Weight.IdealWeight
{
    public enum BodyConditionScore
    {
        UnderWeight = 0,
        IdealWeight,
        OverWeight
    }
}
