/*
 * Builds a fixed offline notice in code: an image, a bold title and body text from
 * CommonResources, then a solid Retry button above an outlined Quit button. The two bindable
 * command properties hold no logic here. Each button's Command is bound to one of them with this
 * view as source, so the host supplies the actions, as ComponentPage does with its retry and
 * cancel commands.
 */
using System.Windows.Input;
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Library.Pages
{
    /// <summary>
    /// What a step shows when the phone is offline: an explanation and buttons to try again or
    /// to give up.
    /// </summary>
    public class ComponentOfflineView : ContentView
    {
        /// <summary>
        /// Null until set. A button bound to a null command stays enabled, but tapping it runs
        /// nothing.
        /// </summary>
        public static readonly BindableProperty RetryCommandProperty = BindableProperty.Create(nameof(RetryCommand), typeof(ICommand), typeof(ComponentOfflineView), null);
        public static readonly BindableProperty GiveUpCommandProperty = BindableProperty.Create(nameof(GiveUpCommand), typeof(ICommand), typeof(ComponentOfflineView), null);

        public ComponentOfflineView()
        {
            var title = new CustomLabel { Text = CommonResources.OfflineCheckTitle, FontFamily = Brand.UbuntuBold, FontSize = 20, TextColor = TextColours.ReversedNormalText, HorizontalTextAlignment = TextAlignment.Center };
            var content = new CustomLabel { Text = CommonResources.OfflineCheckContent, FontFamily = Brand.UbuntuRegular, TextColor = TextColours.ReversedNormalText, HorizontalTextAlignment = TextAlignment.Center };

            var retry = new CustomButton { Text = CommonResources.DialogRetry, AutomationId = "OfflineRetryButton", BackgroundColor = Colours.White, TextColor = Colours.PPOrange, CornerRadius = 19 };
            // Forwards the host's command into the button, which then also takes its enabled state
            // from the command's CanExecute.
            retry.SetBinding(Button.CommandProperty, new Binding(nameof(RetryCommand), source: this));

            // The transparent fill with a white border sets Quit apart as the secondary choice
            // under the solid white Retry.
            var giveUp = new CustomButton { Text = CommonResources.Quit, AutomationId = "OfflineGiveUpButton", BackgroundColor = Color.Transparent, BorderColor = Colours.White, BorderWidth = 1, TextColor = Colours.White, CornerRadius = 19 };
            giveUp.SetBinding(Button.CommandProperty, new Binding(nameof(GiveUpCommand), source: this));

            Content = new StackLayout
            {
                Spacing = 20,
                Padding = new Thickness(30, 20),
                Children = { new Image { Source = "Library/offline.png", HeightRequest = 100 }, title, content, new StackLayout { Spacing = 16, Children = { retry, giveUp } } }
            };
        }

        public ICommand RetryCommand { get => (ICommand)GetValue(RetryCommandProperty); set => SetValue(RetryCommandProperty, value); }
        public ICommand GiveUpCommand { get => (ICommand)GetValue(GiveUpCommandProperty); set => SetValue(GiveUpCommandProperty, value); }
    }
}
