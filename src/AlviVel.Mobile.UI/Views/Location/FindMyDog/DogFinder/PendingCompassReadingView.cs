using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Location.FindMyDog.DogFinder
{
    /// <summary>
    /// What the dog finder shows until the compass gives its first reading: a spinner.
    /// </summary>
    public class PendingCompassReadingView : ContentView
    {
        public PendingCompassReadingView()
        {
            Content = new ActivityIndicator
            {
                IsRunning = true,
                Color = Colours.White,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
        }
    }
}
