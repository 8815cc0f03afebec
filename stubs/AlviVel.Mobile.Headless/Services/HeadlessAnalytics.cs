// Stands in for the Android head's GoogleAnalytics (AlviVel.Mobile.Droid): screen views go nowhere.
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
