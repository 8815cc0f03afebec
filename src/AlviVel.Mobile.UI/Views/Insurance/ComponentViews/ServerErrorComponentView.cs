/*
 * Shows a fixed title, a bound error message and two buttons, retry and quit. Unlike the step
 * views, it binds its label and buttons to its own ErrorMessage, RetryCommand and QuitCommand
 * properties rather than to the binding context. A page fills it by setting or binding those three
 * properties; until it does, the message is empty and the buttons have no command.
 */
using System.Windows.Input;
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Insurance.ComponentViews
{
    /// <summary>
    /// What a step shows when the server could not do what was asked: the error and buttons to
    /// try again or to give up.
    /// </summary>
    public class ServerErrorComponentView : ContentView
    {
        /// <summary>
        /// Each of the three properties defaults to null and is read only through the bindings made
        /// in the constructor.
        /// </summary>
        public static readonly BindableProperty ErrorMessageProperty = BindableProperty.Create(nameof(ErrorMessage), typeof(string), typeof(ServerErrorComponentView), null);
        public static readonly BindableProperty RetryCommandProperty = BindableProperty.Create(nameof(RetryCommand), typeof(ICommand), typeof(ServerErrorComponentView), null);
        public static readonly BindableProperty QuitCommandProperty = BindableProperty.Create(nameof(QuitCommand), typeof(ICommand), typeof(ServerErrorComponentView), null);

        public ServerErrorComponentView()
        {
            var title = new CustomLabel { Text = CommonResources.ServerUnreachableViewTitle, FontFamily = Brand.UbuntuBold, FontSize = 20, TextColor = TextColours.ReversedNormalText, HorizontalTextAlignment = TextAlignment.Center };

            var message = new CustomLabel { FontFamily = Brand.UbuntuRegular, TextColor = TextColours.ReversedNormalText, HorizontalTextAlignment = TextAlignment.Center, AutomationId = "ServerErrorMessage" };
            // The binding's source is this view, so the text follows ErrorMessage whatever the
            // BindingContext is.
            message.SetBinding(Label.TextProperty, new Binding(nameof(ErrorMessage), source: this));

            var retry = new CustomButton { Text = CommonResources.DialogRetry, AutomationId = "ServerErrorRetryButton", BackgroundColor = Colours.White, TextColor = Colours.PPOrange, CornerRadius = 19 };
            // Each button's Command follows the matching property of this view, so replacing
            // RetryCommand or QuitCommand later takes effect without rebuilding the buttons.
            retry.SetBinding(Button.CommandProperty, new Binding(nameof(RetryCommand), source: this));

            var quit = new CustomButton { Text = CommonResources.Quit, AutomationId = "ServerErrorQuitButton", BackgroundColor = Color.Transparent, BorderColor = Colours.White, BorderWidth = 1, TextColor = Colours.White, CornerRadius = 19 };
            quit.SetBinding(Button.CommandProperty, new Binding(nameof(QuitCommand), source: this));

            Content = new StackLayout
            {
                Spacing = 20,
                Padding = new Thickness(30, 20),
                Children = { title, message, new StackLayout { Spacing = 16, Children = { retry, quit } } }
            };
        }

        public string ErrorMessage { get => (string)GetValue(ErrorMessageProperty); set => SetValue(ErrorMessageProperty, value); }
        public ICommand RetryCommand { get => (ICommand)GetValue(RetryCommandProperty); set => SetValue(RetryCommandProperty, value); }
        public ICommand QuitCommand { get => (ICommand)GetValue(QuitCommandProperty); set => SetValue(QuitCommandProperty, value); }
    }
}
