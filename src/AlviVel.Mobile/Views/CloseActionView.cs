/*
 * Builds a horizontal, gesture-enabled row with a 20-unit tick icon followed by a white "Close"
 * label in the brand navigation font. The two sit side by side with no spacing.
 */
using Xamarin.Forms;
using AlviVel.Mobile.Controls;
using MR.Gestures;
using Image = Xamarin.Forms.Image;
using StackLayout = MR.Gestures.StackLayout;
using AlviVel.Mobile.Theme;

namespace AlviVel.Mobile.Views
{
    public class CloseActionView : StackLayout
    {
        public CloseActionView()
        {
            var iconLabel = new CustomLabel
            {
                Text = "Close",
                TextColor = Color.White,
                BackgroundColor = Color.Transparent,
                FontFamily = Brand.NavActionFontFamily,
                FontSize = Brand.NavActionFontSize,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
            };

            var navTickIcon = new Image
            {
                BackgroundColor = Color.Transparent,
                Source = "Navigation/navTick.png",
                WidthRequest = 20,
                HeightRequest = 20,
                Margin = new Thickness(5, 0, 0, 0),
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
            };
            Spacing = 0;
            // The bottom padding of 12, against 5 on the other sides, raises the content above the
            // lower edge.
            Padding = new Thickness(5, 5, 5, 12);
            Margin = 0;
            Orientation = StackOrientation.Horizontal;
            // The icon is added first, so the horizontal stack places it left of the label even
            // though its option is End.
            Children.Add(navTickIcon);
            Children.Add(iconLabel);
        }
    }
}
