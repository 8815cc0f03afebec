/*
 * Contract for showing a loading overlay with given parameters and for hiding all overlays.
 */
namespace AlviVel.Mobile.UI.Services.UI
{
    public interface IOverlayService
    {
        void ShowLoadingScreen(OverlayParams details);
        void HideAll();
    }
}
