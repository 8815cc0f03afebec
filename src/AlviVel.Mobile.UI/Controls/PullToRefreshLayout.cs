using System.Windows.Input;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Controls
{
    /// <summary>
    /// Wraps scrolling content that the user can pull down to refresh. A pull, when enabled, sets
    /// IsRefreshing and runs RefreshCommand; the page model clears IsRefreshing when done.
    /// </summary>
    public class PullToRefreshLayout : ContentView
    {
        public static readonly BindableProperty IsPullToRefreshEnabledProperty = BindableProperty.Create(
            nameof(IsPullToRefreshEnabled),
            typeof(bool),
            typeof(PullToRefreshLayout),
            true);

        public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create(
            nameof(IsRefreshing),
            typeof(bool),
            typeof(PullToRefreshLayout),
            false,
            BindingMode.TwoWay);

        public static readonly BindableProperty RefreshCommandProperty = BindableProperty.Create(
            nameof(RefreshCommand),
            typeof(ICommand),
            typeof(PullToRefreshLayout),
            null);

        public bool IsPullToRefreshEnabled
        {
            get => (bool)GetValue(IsPullToRefreshEnabledProperty);
            set => SetValue(IsPullToRefreshEnabledProperty, value);
        }

        public bool IsRefreshing
        {
            get => (bool)GetValue(IsRefreshingProperty);
            set => SetValue(IsRefreshingProperty, value);
        }

        public ICommand RefreshCommand
        {
            get => (ICommand)GetValue(RefreshCommandProperty);
            set => SetValue(RefreshCommandProperty, value);
        }

        /// <summary>
        /// What a completed pull gesture does. Nothing happens while pulling is disabled or a
        /// refresh is already running.
        /// </summary>
        public void Refresh()
        {
            if (!IsPullToRefreshEnabled || IsRefreshing)
            {
                return;
            }

            var command = RefreshCommand;
            if (command == null || !command.CanExecute(null))
            {
                return;
            }

            IsRefreshing = true;
            command.Execute(null);
        }
    }
}
