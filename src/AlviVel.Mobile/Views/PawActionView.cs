/*
 * A horizontal strip with the localized navigation-menu text in white, followed by a small paw
 * icon. It is built entirely in the constructor and has no bindable state or handlers of its own.
 * Both children are end-aligned and vertically centred.
 */
using MR.Gestures;
using AlviVel.Mobile.Controls;
using AlviVel.Mobile.Resources;
using AlviVel.Mobile.Theme;
using Xamarin.Forms;
using Image = Xamarin.Forms.Image;
using StackLayout = MR.Gestures.StackLayout;

namespace AlviVel.Mobile.Views
{
    public class PawActionView : StackLayout
    {
        public PawActionView()
        {
            // Font family and size come from Brand, so restyling this label means changing those
            // shared values.
            var label = new CustomLabel()
            {
                AutomationId = "PawActionLabel",
                Text = CommonResources.NavigationMenu,
                TextColor = Color.White,
                BackgroundColor = Color.Transparent,
                FontFamily = Brand.NavActionPawFontFamily,
                FontSize = Brand.NavActionPawFontSize,
                HorizontalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Center
            };
            var icon = new Image
            {
                AutomationId = "PawActionImage",
                BackgroundColor = Color.Transparent,
                Source = "pitpatpawIcon.png",
                WidthRequest = 20,
                HeightRequest = 20,
                Margin = new Thickness(0, 0, 5, 0),
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
            };

            Spacing = 5;
            // The bottom padding of 12 is larger than the other sides of 5, which lifts the
            // content above the strip's centre.
            Padding = new Thickness(5, 5, 5, 12);
            Margin = new Thickness(0);
            Orientation = StackOrientation.Horizontal;
            // The label is added before the icon, so in this horizontal stack the text sits to the
            // left of the paw.
            Children.Add(label);
            Children.Add(icon);

        }

    }
}
