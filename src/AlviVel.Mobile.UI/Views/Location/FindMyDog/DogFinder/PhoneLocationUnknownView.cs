/*
 * Builds a centred column with a running white spinner above a centred message from the location
 * resources. Nothing is bound, so it looks the same whatever its context.
 */
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Location.FindMyDog.DogFinder
{
    /// <summary>
    /// What the dog finder shows while the phone's own position is unknown.
    /// </summary>
    public class PhoneLocationUnknownView : ContentView
    {
        public PhoneLocationUnknownView()
        {
            // Centring the stack vertically keeps the spinner and the text together in the middle
            // of whatever height the view is given.
            Content = new StackLayout
            {
                Spacing = 15,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    new ActivityIndicator { IsRunning = true, Color = Colours.White },
                    new CustomLabel
                    {
                        Text = LocationResources.DogFinderPhoneLocationUnknown,
                        FontFamily = Brand.UbuntuRegular,
                        TextColor = TextColours.ReversedNormalText,
                        HorizontalTextAlignment = TextAlignment.Center
                    }
                }
            };
        }
    }
}
