/*
 * Four weight directions; default(WeightDirection) is Decrease, the zero value.
 */
namespace AlviVel.Mobile.UI.PageModels.Dogs.Food
{
    public enum WeightDirection
    {
        Decrease,
        Maintain,
        Increase,
        GrowFrom
    }
}
