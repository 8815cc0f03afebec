/*
 * Wraps a CustomButton so that a tap runs a bound command and puts the button into a loading
 * state. In that state its text is blanked, it is disabled, and a spinner appears over it in the
 * same grid cell. The loading state is cleared only in OnPropertyChanged, when IsVisible changes
 * to true, and that puts the Text value back on the button. Style and Text reach the inner button
 * through change callbacks rather than bindings.
 */
using System.Windows.Input;
using AlviVel.Mobile.UI.Controls;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Library
{
    /// <summary>
    /// A button that, once tapped, shows a spinner in place of its text until its command has
    /// finished running (as far as the command reports through CanExecute) or the view is shown
    /// again.
    /// </summary>
    public class CustomButtonLoadingView : ContentView
    {
        public static readonly BindableProperty CustomButtonStyleProperty = BindableProperty.Create(
            nameof(CustomButtonStyle), typeof(Style), typeof(CustomButtonLoadingView), null,
            propertyChanged: (bindable, oldValue, newValue) => ((CustomButtonLoadingView)bindable)._button.Style = (Style)newValue);

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(
            nameof(Command), typeof(ICommand), typeof(CustomButtonLoadingView), null);

        /// <summary>
        /// Copied straight onto the button by the callback, whether or not it is loading.
        /// SetLoading(false) later reads this property back.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(
            nameof(Text), typeof(string), typeof(CustomButtonLoadingView), null,
            propertyChanged: (bindable, oldValue, newValue) => ((CustomButtonLoadingView)bindable)._button.Text = (string)newValue);

        private readonly CustomButton _button = new CustomButton();
        /// <summary>
        /// IsRunning is set once and only IsVisible is toggled, so the spinner is already animating
        /// whenever it shows.
        /// </summary>
        private readonly ActivityIndicator _spinner = new ActivityIndicator { IsRunning = true, IsVisible = false, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };

        public CustomButtonLoadingView()
        {
            _button.Clicked += (sender, args) => RunCommand();
            Content = new Grid { Children = { _button, _spinner } };
        }

        public Style CustomButtonStyle
        {
            get => (Style)GetValue(CustomButtonStyleProperty);
            set => SetValue(CustomButtonStyleProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // The only place the loading state ends, and only when IsVisible changes to true.
            // Hiding the view leaves it loading.
            if (propertyName == IsVisibleProperty.PropertyName && IsVisible)
            {
                SetLoading(false);
            }
        }

        private void RunCommand()
        {
            var command = Command;
            // With no command, or one that cannot execute, the tap leaves the button as it is and
            // no spinner shows.
            if (command == null || !command.CanExecute(null))
            {
                return;
            }

            // Loading is set before Execute, so the button is already disabled if Execute takes
            // time or the user taps again. Execute returning does not clear the loading state.
            SetLoading(true);
            command.Execute(null);
        }

        private void SetLoading(bool loading)
        {
            _spinner.IsVisible = loading;
            // Restoring reads the Text property, not whatever text the button held before loading
            // began.
            _button.Text = loading ? string.Empty : Text;
            _button.IsEnabled = !loading;
        }
    }
}
