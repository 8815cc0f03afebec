/*
 * Contract for showing a loading overlay and hiding all overlays.
 */
using AlviVel.Common.Time;
using AlviVel.Maybe;


namespace AlviVel.Mobile.Services.UI
{
	public interface IOverlayService
  {
    void ShowLoadingScreen (OverlayParams details);

    void HideAll ();
  }
}
