// Stands in for the Android head's GoogleAnalytics (021): screen views go nowhere.
using AlviVel.Mobile.UI.Services.Analytics;

namespace AlviVel.Mobile.Headless.Services
{
    public class HeadlessAnalytics : IAnalytics
    {
        public IAnalytics InitWithId(string analyticsId) => this;

        public void TrackScreen(string screen)
        {
        }
    }
}
