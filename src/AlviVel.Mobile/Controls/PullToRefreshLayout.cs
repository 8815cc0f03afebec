/*
 * Exposes pull-to-refresh enablement and the refresh command as bindable properties, and each
 * property's changed callback copies the new value onto the matching inherited RefreshView
 * property.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace AlviVel.Mobile.Controls
{
    /// <summary>
    /// Pull-to-refresh around its content, built on the stock RefreshView: IsPullToRefreshEnabled
    /// drives IsEnabled and RefreshCommand drives Command; IsRefreshing is the inherited two-way
    /// flag.
    /// </summary>
    public class PullToRefreshLayout : RefreshView
    {
        /// <summary>
        /// Defaults to true, and the callback runs only when the value actually changes, so
        /// IsEnabled keeps its own default until this property is set to a different value.
        /// </summary>
        public static readonly BindableProperty IsPullToRefreshEnabledProperty = BindableProperty.Create(
            nameof(IsPullToRefreshEnabled),
            typeof(bool),
            typeof(PullToRefreshLayout),
            true,
            propertyChanged: (bindable, oldValue, newValue) => ((PullToRefreshLayout)bindable).IsEnabled = (bool)newValue);

        /// <summary>
        /// A null value is copied across as well, which clears Command.
        /// </summary>
        public static readonly BindableProperty RefreshCommandProperty = BindableProperty.Create(
            nameof(RefreshCommand),
            typeof(ICommand),
            typeof(PullToRefreshLayout),
            null,
            propertyChanged: (bindable, oldValue, newValue) => ((PullToRefreshLayout)bindable).Command = (ICommand)newValue);

        public bool IsPullToRefreshEnabled
        {
            get => (bool)GetValue(IsPullToRefreshEnabledProperty);
            set => SetValue(IsPullToRefreshEnabledProperty, value);
        }

        public ICommand RefreshCommand
        {
            get => (ICommand)GetValue(RefreshCommandProperty);
            set => SetValue(RefreshCommandProperty, value);
        }
    }
}
