/*
 * Builds the "Close" navigation action: a horizontal gesture-aware stack showing a small icon
 * followed by white "Close" text in the brand's navigation font, with all setup done in the
 * constructor.
 */
using MR.Gestures;
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;
using StackLayout = MR.Gestures.StackLayout;
using Image = Xamarin.Forms.Image;

namespace AlviVel.Mobile.UI.Views.Library.Navigation
{
    public class CloseActionView : StackLayout
    {
        public CloseActionView()
        {
            var closeLabel = new CustomLabel
            {
                Text = "Close",
                TextColor = Color.White,
                BackgroundColor = Color.Transparent,
                FontFamily = Brand.NavActionFontFamily,
                FontSize = Brand.NavActionFontSize,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
            };

            // Fixed at 20x20 with AspectFit so any source image scales down without distortion;
            // the 5-unit left margin separates it from the row's padding.
            var closeIcon = new Image
            {
                BackgroundColor = Color.Transparent,
                Source = "Navigation/navTick.png",
                WidthRequest = 20,
                HeightRequest = 20,
                Margin = new Thickness(5, 0, 0, 0),
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            
            Spacing = 0;
            // The larger bottom padding (12 against 5 elsewhere) shifts the content above the
            // vertical centre of the row.
            Padding = new Thickness(5, 5, 5, 12);
            Margin = 0;
            Orientation = StackOrientation.Horizontal;
            // The icon is added before the label so it sits on the left; the label's
            // StartAndExpand then takes the remaining width.
            Children.Add(closeIcon);
            Children.Add(closeLabel);
        }
    }
}
