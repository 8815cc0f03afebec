/*
 * Shows the views of ItemsSource side by side in a horizontal stack inside this scroll view, with
 * each view made one page wide. Any change to the collection, or a new collection, rebuilds the
 * stack and writes the count to PageCount. A size change resets each page's width and scrolls to
 * SelectedIndex. A user scroll rounds the offset to the nearest page and stores it in
 * SelectedIndex, whose change handler scrolls only when the view is not already at that page.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Controls
{
    /// <summary>
    /// A horizontal scroll view that shows its views side by side, each one page wide, and keeps
    /// SelectedIndex in step with the page scrolled to. PageCount reports how many pages there are.
    /// </summary>
    public class CarouselScrollView : ScrollView
    {
        /// <summary>
        /// Each instance gets its own empty collection from defaultValueCreator, so views added
        /// from XAML are never shared between carousels.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            nameof(ItemsSource),
            typeof(ObservableCollection<View>),
            typeof(CarouselScrollView),
            null,
            propertyChanged: (bindable, oldValue, newValue) => ((CarouselScrollView)bindable).OnItemsSourceChanged((ObservableCollection<View>)oldValue, (ObservableCollection<View>)newValue),
            defaultValueCreator: bindable => new ObservableCollection<View>());

        /// <summary>
        /// Two-way binding lets a page model move the carousel and also lets a swipe report the new
        /// page back to it.
        /// </summary>
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(
            nameof(SelectedIndex),
            typeof(int),
            typeof(CarouselScrollView),
            0,
            BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((CarouselScrollView)bindable).ScrollToSelectedIndex());

        /// <summary>
        /// OneWayToSource: the control only writes the count out; a bound value is never read back.
        /// </summary>
        public static readonly BindableProperty PageCountProperty = BindableProperty.Create(
            nameof(PageCount),
            typeof(int),
            typeof(CarouselScrollView),
            0,
            BindingMode.OneWayToSource);

        private readonly StackLayout _pages = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };

        public CarouselScrollView()
        {
            Orientation = ScrollOrientation.Horizontal;
            Content = _pages;
            // Creating the default collection does not raise propertyChanged, so without this
            // subscription, views added to the default collection would never become pages.
            ItemsSource.CollectionChanged += OnItemsChanged;
            SizeChanged += (sender, args) => LayoutPages();
            Scrolled += OnScrolled;
        }

        /// <summary>
        /// The pages, in order. XAML adds the views listed inside the ItemsSource element.
        /// </summary>
        public ObservableCollection<View> ItemsSource
        {
            get => (ObservableCollection<View>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public int PageCount
        {
            get => (int)GetValue(PageCountProperty);
            set => SetValue(PageCountProperty, value);
        }

        /// <summary>
        /// Moves the subscription from the old collection to the new one so edits to a replaced
        /// collection no longer rebuild the pages.
        /// </summary>
        private void OnItemsSourceChanged(ObservableCollection<View> oldItems, ObservableCollection<View> newItems)
        {
            if (oldItems != null)
            {
                oldItems.CollectionChanged -= OnItemsChanged;
            }

            if (newItems != null)
            {
                newItems.CollectionChanged += OnItemsChanged;
            }

            RebuildPages();
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => RebuildPages();

        private void RebuildPages()
        {
            _pages.Children.Clear();
            var items = ItemsSource;
            if (items != null)
            {
                foreach (var view in items)
                {
                    _pages.Children.Add(view);
                }
            }

            PageCount = _pages.Children.Count;
            LayoutPages();
        }

        private void LayoutPages()
        {
            // Before the first layout there is no width yet; SizeChanged calls this again once
            // there is one.
            if (Width <= 0)
            {
                return;
            }

            foreach (var page in _pages.Children)
            {
                page.WidthRequest = Width;
            }

            ScrollToSelectedIndex();
        }

        private void ScrollToSelectedIndex()
        {
            // An index outside 0 to count−1 is ignored and leaves the scroll where it is.
            if (Width <= 0 || SelectedIndex < 0 || SelectedIndex >= _pages.Children.Count)
            {
                return;
            }

            // With a width of 360 and SelectedIndex 2, x is 720.
            var x = SelectedIndex * Width;
            // The 0.5 tolerance avoids starting a scroll to the page the view already shows.
            if (Math.Abs(ScrollX - x) > 0.5)
            {
                ScrollToAsync(x, 0, true);
            }
        }

        /// <summary>
        /// The page under the middle of the view becomes the selected one.
        /// </summary>
        private void OnScrolled(object sender, ScrolledEventArgs e)
        {
            if (Width <= 0 || _pages.Children.Count == 0)
            {
                return;
            }

            // With a width of 360 and ScrollX 500, 500 / 360 ≈ 1.39 rounds to page 1.
            var index = (int)Math.Round(e.ScrollX / Width);
            // Clamping keeps overscroll past either end, such as a negative ScrollX, on a real
            // page.
            index = Math.Max(0, Math.Min(_pages.Children.Count - 1, index));
            if (index != SelectedIndex)
            {
                SelectedIndex = index;
            }
        }
    }
}
