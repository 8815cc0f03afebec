
/*
 * Declares analytics tracking where InitWithId returns IAnalytics, so a call can chain straight
 * into TrackScreen.
 */
namespace AlviVel.Mobile.UI.Services.Analytics
{
    public interface IAnalytics
    {
        IAnalytics InitWithId(string analyticsId);
        void TrackScreen(string screen);
    }
}
