/*
 * Analytics service. Because InitWithId returns an IAnalytics, a call such as
 * InitWithId(id).TrackScreen(name) can be chained.
 */
namespace AlviVel.Mobile.Services.Analytics
{
    public interface IAnalytics
    {
        IAnalytics InitWithId(string analyticsId);
        void TrackScreen(string screen);
    }
}
