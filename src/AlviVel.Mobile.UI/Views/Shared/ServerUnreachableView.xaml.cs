/*
 * Shows a server-unreachable view with a bindable RetryCommand. Each time that property changes,
 * the static callback copies the new command onto the XAML-defined RetryButton, so tapping the
 * button runs whatever command the parent bound.
 */
using System.Windows.Input;
using AlviVel.Mobile.UI.Services.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServerUnreachableView : ContentView
    {
        public static readonly BindableProperty RetryCommandProperty = BindablePropertyCreator.Create<ServerUnreachableView, ICommand>(o => o.RetryCommand, propertyChanged: OnRetryCommandChanged);

        public ServerUnreachableView()
        {
            // Builds the XAML tree, including the RetryButton that OnRetryCommandChanged writes
            // to.
            InitializeComponent();
        }

        public ICommand RetryCommand
        {
            get => (ICommand)GetValue(RetryCommandProperty);
            set => SetValue(RetryCommandProperty, value);
        }

        private static void OnRetryCommandChanged(BindableObject parent, ICommand oldValue, ICommand newValue)
        {
            var button = (ServerUnreachableView)parent;

            // A null command clears the button's command.
            button.RetryButton.Command = newValue;
        }
    }
}
