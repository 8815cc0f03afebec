/*
 * Builds a scroll view whose single column stacks a header, a bindable StackLayout of items and a
 * spinner, and wraps it in a RefreshView for pull-to-refresh. The item, template and grouping
 * properties all feed UpdateItems, which resets the layout's template and source. With IsGrouped,
 * each group becomes a stack of a header followed by a nested bindable layout of that group's
 * items. A Scrolled handler measures the distance left to the bottom, compares it with a threshold
 * of average item heights, and runs RemainingItemsThresholdCommand. ShowSpinner both shows the
 * bottom spinner and stops further requests while it is true.
 */
using System.Collections;
using System.Windows.Input;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Library
{
    /// <summary>
    /// A pull-to-refresh scrolling list under a header view. Reaching the end of the list runs
    /// RemainingItemsThresholdCommand so more items can be loaded; ShowSpinner shows a spinner
    /// under the list meanwhile. With IsGrouped, each item of ItemsSource is a group: its header
    /// comes from GroupHeaderTemplate and its own items from ItemTemplate.
    /// </summary>
    public class InfiniteScrollingView : ContentView
    {
        /// <summary>
        /// Any of these four properties rebuilds the template and resets the source, so their order
        /// of assignment does not matter.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            nameof(ItemsSource), typeof(IEnumerable), typeof(InfiniteScrollingView), null,
            propertyChanged: (bindable, oldValue, newValue) => ((InfiniteScrollingView)bindable).UpdateItems());

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(
            nameof(ItemTemplate), typeof(DataTemplate), typeof(InfiniteScrollingView), null,
            propertyChanged: (bindable, oldValue, newValue) => ((InfiniteScrollingView)bindable).UpdateItems());

        public static readonly BindableProperty GroupHeaderTemplateProperty = BindableProperty.Create(
            nameof(GroupHeaderTemplate), typeof(DataTemplate), typeof(InfiniteScrollingView), null,
            propertyChanged: (bindable, oldValue, newValue) => ((InfiniteScrollingView)bindable).UpdateItems());

        public static readonly BindableProperty IsGroupedProperty = BindableProperty.Create(
            nameof(IsGrouped), typeof(bool), typeof(InfiniteScrollingView), false,
            propertyChanged: (bindable, oldValue, newValue) => ((InfiniteScrollingView)bindable).UpdateItems());

        public static readonly BindableProperty HeaderViewProperty = BindableProperty.Create(
            nameof(HeaderView), typeof(View), typeof(InfiniteScrollingView), null,
            propertyChanged: (bindable, oldValue, newValue) => ((InfiniteScrollingView)bindable)._header.Content = (View)newValue);

        /// <summary>
        /// Counted in items, not device units. OnScrolled turns it into a height using the average
        /// item height.
        /// </summary>
        public static readonly BindableProperty RemainingItemsThresholdProperty = BindableProperty.Create(
            nameof(RemainingItemsThreshold), typeof(int), typeof(InfiniteScrollingView), 0);

        public static readonly BindableProperty RemainingItemsThresholdCommandProperty = BindableProperty.Create(
            nameof(RemainingItemsThresholdCommand), typeof(ICommand), typeof(InfiniteScrollingView), null);

        public static readonly BindableProperty RefreshCommandProperty = BindableProperty.Create(
            nameof(RefreshCommand), typeof(ICommand), typeof(InfiniteScrollingView), null);

        /// <summary>
        /// Two-way, so the RefreshView can write IsRefreshing back through it, and from there to a
        /// bound view model.
        /// </summary>
        public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create(
            nameof(IsRefreshing), typeof(bool), typeof(InfiniteScrollingView), false, BindingMode.TwoWay);

        public static readonly BindableProperty ShowSpinnerProperty = BindableProperty.Create(
            nameof(ShowSpinner), typeof(bool), typeof(InfiniteScrollingView), false);

        private readonly ContentView _header = new ContentView();
        private readonly StackLayout _items = new StackLayout { Spacing = 0 };
        private readonly ScrollView _scrollView;

        public InfiniteScrollingView()
        {
            var spinner = new ActivityIndicator { IsRunning = true, Margin = new Thickness(0, 10) };
            // Bound with this view as source, so the spinner follows ShowSpinner whatever
            // BindingContext it inherits.
            spinner.SetBinding(IsVisibleProperty, new Binding(nameof(ShowSpinner), source: this));

            _scrollView = new ScrollView
            {
                Content = new StackLayout { Spacing = 0, Children = { _header, _items, spinner } }
            };
            _scrollView.Scrolled += OnScrolled;

            var refreshView = new RefreshView { Content = _scrollView };
            refreshView.SetBinding(RefreshView.CommandProperty, new Binding(nameof(RefreshCommand), source: this));
            // When the user pulls, the RefreshView sets IsRefreshing true, and the value travels
            // back through this two-way binding. The owner must set it false again to end the
            // refresh.
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, new Binding(nameof(IsRefreshing), BindingMode.TwoWay, source: this));
            Content = refreshView;
        }

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public DataTemplate GroupHeaderTemplate
        {
            get => (DataTemplate)GetValue(GroupHeaderTemplateProperty);
            set => SetValue(GroupHeaderTemplateProperty, value);
        }

        public bool IsGrouped
        {
            get => (bool)GetValue(IsGroupedProperty);
            set => SetValue(IsGroupedProperty, value);
        }

        public View HeaderView
        {
            get => (View)GetValue(HeaderViewProperty);
            set => SetValue(HeaderViewProperty, value);
        }

        public int RemainingItemsThreshold
        {
            get => (int)GetValue(RemainingItemsThresholdProperty);
            set => SetValue(RemainingItemsThresholdProperty, value);
        }

        public ICommand RemainingItemsThresholdCommand
        {
            get => (ICommand)GetValue(RemainingItemsThresholdCommandProperty);
            set => SetValue(RemainingItemsThresholdCommandProperty, value);
        }

        public ICommand RefreshCommand
        {
            get => (ICommand)GetValue(RefreshCommandProperty);
            set => SetValue(RefreshCommandProperty, value);
        }

        public bool IsRefreshing
        {
            get => (bool)GetValue(IsRefreshingProperty);
            set => SetValue(IsRefreshingProperty, value);
        }

        public bool ShowSpinner
        {
            get => (bool)GetValue(ShowSpinnerProperty);
            set => SetValue(ShowSpinnerProperty, value);
        }

        private void UpdateItems()
        {
            if (IsGrouped)
            {
                // In grouped mode ItemTemplate is not used for the top level. Each group instead
                // gets a view from CreateGroupView, which applies ItemTemplate inside it.
                BindableLayout.SetItemTemplate(_items, new DataTemplate(CreateGroupView));
            }
            else
            {
                BindableLayout.SetItemTemplate(_items, ItemTemplate);
            }

            // Set after the template, so items created for the new source use the template just
            // chosen.
            BindableLayout.SetItemsSource(_items, ItemsSource);
        }

        /// <summary>
        /// One group: its header, then its items.
        /// </summary>
        private object CreateGroupView()
        {
            var group = new StackLayout { Spacing = 0 };
            if (GroupHeaderTemplate != null)
            {
                // The header is created with no binding of its own and inherits the group's
                // BindingContext, which is the group item.
                group.Children.Add((View)GroupHeaderTemplate.CreateContent());
            }

            var groupItems = new StackLayout { Spacing = 0 };
            BindableLayout.SetItemTemplate(groupItems, ItemTemplate);
            // Binding "." uses the group item itself as the nested items source, so in grouped
            // mode each item of ItemsSource must be enumerable.
            groupItems.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("."));
            group.Children.Add(groupItems);
            return group;
        }

        /// <summary>
        /// Asks for more items once the end of the list is in view, unless a load is already
        /// showing its spinner.
        /// </summary>
        private void OnScrolled(object sender, ScrolledEventArgs e)
        {
            // Distance still unseen below the viewport. For example, content height 2000, ScrollY
            // 1300 and viewport height 600 leave 100.
            var remaining = _scrollView.ContentSize.Height - (e.ScrollY + _scrollView.Height);
            // Average child height times the threshold. For example, 10 children over 1500 units
            // average 150, so a threshold of 2 gives 300, and with 100 remaining the command runs.
            // In grouped mode the children are groups, so the average is per group. With no
            // children the threshold is 0.
            var threshold = _items.Children.Count > 0 ? _items.Height / _items.Children.Count * RemainingItemsThreshold : 0d;
            // The extra 1 allows for fractional scroll offsets at the very bottom. ShowSpinner is
            // the only check against repeat requests: every Scrolled event within range runs the
            // command again unless the spinner is showing.
            if (remaining > threshold + 1 || ShowSpinner)
            {
                return;
            }

            var command = RemainingItemsThresholdCommand;
            if (command != null && command.CanExecute(null))
            {
                command.Execute(null);
            }
        }
    }
}
