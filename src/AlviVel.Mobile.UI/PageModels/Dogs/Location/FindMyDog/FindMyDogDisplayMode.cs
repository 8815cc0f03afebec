/*
 * Four display modes; default(FindMyDogDisplayMode) is TurningOn, and this is a distinct type from
 * IndicatorState despite shared member names.
 */
namespace AlviVel.Mobile.UI.PageModels.Dogs.Location.FindMyDog
{
    public enum FindMyDogDisplayMode
    {
        TurningOn,
        WaitingForFix,
        ReadyToShowMap,
        Located
    }
}
