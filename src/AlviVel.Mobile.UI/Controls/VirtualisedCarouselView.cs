/*
 * Shows a single item from ItemsSource, the one at Position, as this view's Content. That one view
 * is rebuilt from ItemTemplate whenever the source, the template, the position or the contents of
 * an observable source change. ShowCurrentItem is the one place content is built: it clears
 * Content when there is nothing valid to show, and raises PositionChanged after each view it
 * builds. The public Raise methods turn outside calls into the ItemTapped, Scrolled and
 * PositionChanged events. The inset and animation properties are only stored here and are not read
 * by this class.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Controls
{
    /// <summary>
    /// Shows one item of ItemsSource at a time, the one at Position, built from ItemTemplate.
    /// Only the shown item has a view.
    /// </summary>
    public class VirtualisedCarouselView : ContentView
    {
        /// <summary>
        /// The change handler gets both the old and the new value, so ItemsSourceChanged can move
        /// the collection-changed subscription from one source to the other.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            nameof(ItemsSource),
            typeof(IEnumerable),
            typeof(VirtualisedCarouselView),
            null,
            propertyChanged: (bindable, oldValue, newValue) => ((VirtualisedCarouselView)bindable).ItemsSourceChanged(oldValue, newValue));

        /// <summary>
        /// A new template rebuilds the shown view, because a view already built from the old
        /// template would not follow it.
        /// </summary>
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(
            nameof(ItemTemplate),
            typeof(DataTemplate),
            typeof(VirtualisedCarouselView),
            null,
            propertyChanged: (bindable, oldValue, newValue) => ((VirtualisedCarouselView)bindable).ShowCurrentItem());

        /// <summary>
        /// TwoWay, so a binding on Position also receives values set here. A change such as 0 to 2
        /// rebuilds the content from the third item.
        /// </summary>
        public static readonly BindableProperty PositionProperty = BindableProperty.Create(
            nameof(Position),
            typeof(int),
            typeof(VirtualisedCarouselView),
            0,
            BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((VirtualisedCarouselView)bindable).ShowCurrentItem());

        /// <summary>
        /// Whether a change of Position slides to the new item rather than jumping.
        /// </summary>
        public static readonly BindableProperty IsPositionChangeAnimatedProperty = BindableProperty.Create(
            nameof(IsPositionChangeAnimated),
            typeof(bool),
            typeof(VirtualisedCarouselView),
            true);

        /// <summary>
        /// Space the platform renderer leaves before the first item.
        /// </summary>
        public static readonly BindableProperty RequestedPreItemInsetProperty = BindableProperty.Create(
            nameof(RequestedPreItemInset),
            typeof(double),
            typeof(VirtualisedCarouselView),
            0d);

        /// <summary>
        /// Space the platform renderer leaves after the last item.
        /// </summary>
        public static readonly BindableProperty RequestedPostItemInsetProperty = BindableProperty.Create(
            nameof(RequestedPostItemInset),
            typeof(double),
            typeof(VirtualisedCarouselView),
            0d);

        /// <summary>
        /// Raised only through RaiseItemTapped, and only for a non-null item.
        /// </summary>
        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        public event EventHandler<ScrolledEventArgs> Scrolled;

        /// <summary>
        /// Raised by ShowCurrentItem after every successful build, so a new source or template
        /// raises it too, even when Position is unchanged.
        /// </summary>
        public event EventHandler<SelectedPositionChangedEventArgs> PositionChanged;

        public double RequestedPreItemInset
        {
            get => (double)GetValue(RequestedPreItemInsetProperty);
            set => SetValue(RequestedPreItemInsetProperty, value);
        }

        public double RequestedPostItemInset
        {
            get => (double)GetValue(RequestedPostItemInsetProperty);
            set => SetValue(RequestedPostItemInsetProperty, value);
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

        public int Position
        {
            get => (int)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        public bool IsPositionChangeAnimated
        {
            get => (bool)GetValue(IsPositionChangeAnimatedProperty);
            set => SetValue(IsPositionChangeAnimatedProperty, value);
        }

        /// <summary>
        /// Called by the platform renderer for each item view it creates, so the view belongs to
        /// this carousel.
        /// </summary>
        public void SetupContent(View content, int position)
        {
            // Parenting the item view to this carousel links it into this element's tree.
            content.Parent = this;
        }

        public void RaiseItemTapped(object sender, object item)
        {
            // A null item raises nothing, so handlers may rely on the event's item being non-null.
            if (item != null)
            {
                ItemTapped?.Invoke(sender, new ItemTappedEventArgs(sender, item));
            }
        }

        public void RaisePositionChanged(object sender, int position) =>
            PositionChanged?.Invoke(sender, new SelectedPositionChangedEventArgs(position));

        public void RaiseScrolled(object sender, double x, double y) =>
            Scrolled?.Invoke(sender, new ScrolledEventArgs(x, y));

        /// <summary>
        /// A source that tells of its changes is followed, as the platform renderer follows it, so
        /// a collection filled or emptied in place redraws the shown item.
        /// </summary>
        private void ItemsSourceChanged(object oldValue, object newValue)
        {
            // The old source is unhooked first, so a replaced collection no longer triggers
            // rebuilds of this carousel.
            if (oldValue is INotifyCollectionChanged oldSource)
            {
                oldSource.CollectionChanged -= ItemsSourceCollectionChanged;
            }

            if (newValue is INotifyCollectionChanged newSource)
            {
                newSource.CollectionChanged += ItemsSourceCollectionChanged;
            }

            // Runs whether or not either source is observable, since any new source needs the
            // shown item redrawn.
            ShowCurrentItem();
        }

        /// <summary>
        /// Every kind of change, whether add, remove or reset, rebuilds the shown item without
        /// checking which index changed.
        /// </summary>
        private void ItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => ShowCurrentItem();

        private void ShowCurrentItem()
        {
            // The source is copied to a list on every rebuild so it can be indexed, which
            // enumerates it in full each time.
            var items = ItemsSource?.Cast<object>().ToList();
            // With no source, no template, or Position out of range (for example Position 3 with
            // three items), Content is cleared and no PositionChanged is raised.
            if (items == null || ItemTemplate == null || Position < 0 || Position >= items.Count)
            {
                Content = null;
                return;
            }

            var item = items[Position];
            // A DataTemplateSelector chooses a template for each item. Any other template is used
            // as it is.
            var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
            var content = template.CreateContent();
            // A template that yields a ViewCell contributes that cell's View. Any other result is
            // cast to View, and a non-View result throws here.
            var view = content is ViewCell cell ? cell.View : (View)content;
            if (content is ViewCell viewCell)
            {
                viewCell.BindingContext = item;
            }

            // The item becomes the view's binding context, so the template's bindings resolve
            // against it.
            view.BindingContext = item;
            Content = view;
            // Raised only after Content is set, with the carousel itself as sender.
            RaisePositionChanged(this, Position);
        }
    }
}
