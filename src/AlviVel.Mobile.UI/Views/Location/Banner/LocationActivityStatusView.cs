/*
 * Builds a dark-grey banner with the bound Message and, under it, an underlined help link whose
 * tap runs HelpFixThisCommand. The bindings here are by path, so they take their source from the
 * inherited BindingContext.
 */
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Converters;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Location.Banner
{
    /// <summary>
    /// A banner with the GPS tracker's contact status, bound to a location activity status view
    /// model (DisplayMode, Message, HelpFixThisCommand). It is hidden in the Hidden mode, and
    /// offers help when contact has been lost.
    /// </summary>
    public class LocationActivityStatusView : ContentView
    {
        public LocationActivityStatusView()
        {
            var message = new CustomLabel
            {
                FontFamily = Brand.UbuntuRegular,
                TextColor = TextColours.ReversedNormalText,
                HorizontalTextAlignment = TextAlignment.Center
            };
            message.SetBinding(Label.TextProperty, "Message");

            var helpLink = new CustomLabel
            {
                Text = LocationResources.LostContactButton,
                FontFamily = Brand.UbuntuBold,
                TextColor = TextColours.ReversedNormalText,
                TextDecorations = TextDecorations.Underline,
                HorizontalTextAlignment = TextAlignment.Center,
                AutomationId = "LocationBannerHelpFixThis"
            };
            // The link's visibility comes from DisplayMode passed through
            // ValueEqualsParameterConverter with "LostContact" as parameter. The link and the
            // banner are therefore switched separately from the same property.
            helpLink.SetBinding(IsVisibleProperty, new Binding("DisplayMode", converter: new ValueEqualsParameterConverter(), converterParameter: "LostContact"));
            var helpTap = new TapGestureRecognizer();
            helpTap.SetBinding(TapGestureRecognizer.CommandProperty, "HelpFixThisCommand");
            helpLink.GestureRecognizers.Add(helpTap);

            Content = new StackLayout
            {
                Padding = new Thickness(15, 10),
                Spacing = 5,
                BackgroundColor = Colours.DarkGrey,
                Children = { message, helpLink }
            };
            // The whole banner's visibility is DisplayMode run through
            // ValueNotEqualsParameterConverter, with the mode name "Hidden" as parameter.
            SetBinding(IsVisibleProperty, new Binding("DisplayMode", converter: new ValueNotEqualsParameterConverter(), converterParameter: "Hidden"));
        }
    }
}
