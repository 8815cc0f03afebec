using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Location.Banner
{
    /// <summary>
    /// A banner asking for a fetch of the monitor's data, shown while the fetch banner view
    /// model says one is needed (NeedsFetch); tapping it runs FetchCommand.
    /// </summary>
    public class FetchBannerView : ContentView
    {
        public FetchBannerView()
        {
            var button = new CustomButton
            {
                Text = MonitorResources.FetchBannerButton,
                AutomationId = "FetchBannerButton",
                TextColor = Colours.White,
                BackgroundColor = Colours.PPOrange,
                CornerRadius = 19
            };
            button.SetBinding(Button.CommandProperty, "FetchCommand");

            Content = new StackLayout { Padding = new Thickness(15, 10), Children = { button } };
            IsVisible = false;
            SetBinding(IsVisibleProperty, new Binding("NeedsFetch"));
        }
    }
}
