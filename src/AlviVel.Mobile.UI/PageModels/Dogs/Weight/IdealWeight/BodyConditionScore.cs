/*
 * Three body condition scores; default(BodyConditionScore) is UnderWeight, the zero value.
 */
namespace AlviVel.Mobile.UI.PageModels.Dogs.Weight.IdealWeight
{
    public enum BodyConditionScore
    {
        UnderWeight,
        IdealWeight,
        OverWeight
    }
}
