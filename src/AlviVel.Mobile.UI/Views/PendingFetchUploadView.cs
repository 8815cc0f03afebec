/*
 * Builds in code a prompt of a message, a retry button and a spinner, each bound by property name
 * to the view's binding context. The button and spinner take opposite visibility from IsUploading,
 * so only one of them shows at a time. The whole view shows only while HasPendingFetch is true.
 */
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views
{
    /// <summary>
    /// A prompt shown while fetched monitor data is still waiting to be uploaded, with a button
    /// to try the upload again. Binds to a pending fetch upload view model: HasPendingFetch,
    /// IsUploading and ButtonPressedCommand.
    /// </summary>
    public class PendingFetchUploadView : ContentView
    {
        public PendingFetchUploadView()
        {
            var message = new CustomLabel
            {
                Text = SynchronousFetchUploadResources.PendingUploadMessage,
                FontFamily = Brand.UbuntuRegular,
                TextColor = TextColours.NormalText,
                HorizontalTextAlignment = TextAlignment.Center
            };

            var button = new CustomButton
            {
                Text = SynchronousFetchUploadResources.PendingUploadButton,
                AutomationId = "PendingFetchUploadButton",
                TextColor = Colours.White,
                BackgroundColor = Colours.PPOrange,
                CornerRadius = 19,
                HorizontalOptions = LayoutOptions.Center
            };
            // Tapping does nothing unless the binding context supplies ButtonPressedCommand.
            button.SetBinding(Button.CommandProperty, "ButtonPressedCommand");
            button.SetBinding(IsVisibleProperty, new Binding("IsUploading", converter: new Converters.InvertBooleanConverter()));

            // IsRunning stays true, so visibility alone decides whether the spinner is seen.
            var spinner = new ActivityIndicator { IsRunning = true, Color = Colours.PPOrange };
            spinner.SetBinding(IsVisibleProperty, "IsUploading");

            Content = new StackLayout
            {
                Padding = new Thickness(15, 10),
                Spacing = 10,
                Children = { message, button, spinner }
            };
            // Starts hidden; the binding set next replaces this value once HasPendingFetch
            // resolves.
            IsVisible = false;
            SetBinding(IsVisibleProperty, new Binding("HasPendingFetch"));
        }
    }
}
