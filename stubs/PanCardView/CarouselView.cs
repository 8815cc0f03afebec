// Stand-in for CardsView (assembly PanCardView): a carousel of cards; it shows the selected item's card as its one child and draws nothing itself.
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace PanCardView
{
    public class CarouselView : AbsoluteLayout
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselView), null,
                propertyChanged: (bindable, oldValue, newValue) =>
                    ((CarouselView)bindable).OnItemsSourceChanged((IEnumerable)oldValue, (IEnumerable)newValue));

        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(CarouselView), 0, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((CarouselView)bindable).ShowSelectedItem());

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CarouselView), null,
                propertyChanged: (bindable, oldValue, newValue) => ((CarouselView)bindable).ShowSelectedItem());

        /// <summary>
        /// Stored only: every change of items, index or template builds a fresh card from the
        /// template, whereas PanCardView reuses card views while this is true.
        /// </summary>
        public static readonly BindableProperty IsViewReusingEnabledProperty =
            BindableProperty.Create(nameof(IsViewReusingEnabled), typeof(bool), typeof(CarouselView), true);

        /// <summary>
        /// Stored only: this stub offers no swiping, so nothing ever wraps round, while PanCardView
        /// lets a swipe past the last card reach the first when this is true.
        /// </summary>
        public static readonly BindableProperty IsCyclicalProperty =
            BindableProperty.Create(nameof(IsCyclical), typeof(bool), typeof(CarouselView), true);

        private static readonly BindablePropertyKey ItemsCountPropertyKey =
            BindableProperty.CreateReadOnly(nameof(ItemsCount), typeof(int), typeof(CarouselView), 0);

        public static readonly BindableProperty ItemsCountProperty = ItemsCountPropertyKey.BindableProperty;

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        /// <summary>
        /// Whether a card's view may be reused for another item.
        /// </summary>
        public bool IsViewReusingEnabled
        {
            get => (bool)GetValue(IsViewReusingEnabledProperty);
            set => SetValue(IsViewReusingEnabledProperty, value);
        }

        /// <summary>
        /// Whether moving on from the last card comes back to the first.
        /// </summary>
        public bool IsCyclical
        {
            get => (bool)GetValue(IsCyclicalProperty);
            set => SetValue(IsCyclicalProperty, value);
        }

        /// <summary>
        /// How many items ItemsSource holds; indicators bound to the carousel read it.
        /// </summary>
        public int ItemsCount => (int)GetValue(ItemsCountProperty);

        private void OnItemsSourceChanged(IEnumerable oldItems, IEnumerable newItems)
        {
            if (oldItems is INotifyCollectionChanged oldObservable)
            {
                oldObservable.CollectionChanged -= OnItemsChanged;
            }

            if (newItems is INotifyCollectionChanged newObservable)
            {
                newObservable.CollectionChanged += OnItemsChanged;
            }

            ShowSelectedItem();
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => ShowSelectedItem();

        private void ShowSelectedItem()
        {
            object[] items = ItemsSource?.Cast<object>().ToArray() ?? new object[0];
            SetValue(ItemsCountPropertyKey, items.Length);

            Children.Clear();
            int index = SelectedIndex;
            if (ItemTemplate == null || index < 0 || index >= items.Length)
            {
                return;
            }

            object item = items[index];
            DataTemplate template = ItemTemplate is DataTemplateSelector selector
                ? selector.SelectTemplate(item, this)
                : ItemTemplate;
            if (template?.CreateContent() is View card)
            {
                card.BindingContext = item;
                Children.Add(card, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);
            }
        }
    }
}
