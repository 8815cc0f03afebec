/*
 * Three indicator states; default(IndicatorState) is TurningOn, the zero value.
 */
namespace AlviVel.Mobile.UI.PageModels.Dogs.Location.FindMyDog
{
    public enum IndicatorState
    {
        TurningOn,
        WaitingForFix,
        FixFound,
    }
}
