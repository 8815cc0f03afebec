using Android.App;
using Android.Gms.Analytics;
using AlviVel.Mobile.UI.Services.Analytics;

namespace AlviVel.Mobile.Droid.Services
{
    /// <summary>
    /// Screen views go to the Google Analytics tracker made by InitWithId; before that they are
    /// dropped.
    /// </summary>
    public class GoogleAnalytics : IAnalytics
    {
        private Tracker _tracker;

        public IAnalytics InitWithId(string analyticsId)
        {
            _tracker = Android.Gms.Analytics.GoogleAnalytics.GetInstance(Application.Context).NewTracker(analyticsId);
            return this;
        }

        public void TrackScreen(string screen)
        {
            if (_tracker == null)
            {
                return;
            }

            _tracker.SetScreenName(screen);
            _tracker.Send(new HitBuilders.ScreenViewBuilder().Build());
        }
    }
}
