using System.Collections;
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
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            nameof(ItemsSource),
            typeof(IEnumerable),
            typeof(VirtualisedCarouselView),
            null,
            propertyChanged: (bindable, oldValue, newValue) => ((VirtualisedCarouselView)bindable).ShowCurrentItem());

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(
            nameof(ItemTemplate),
            typeof(DataTemplate),
            typeof(VirtualisedCarouselView),
            null,
            propertyChanged: (bindable, oldValue, newValue) => ((VirtualisedCarouselView)bindable).ShowCurrentItem());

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

        private void ShowCurrentItem()
        {
            var items = ItemsSource?.Cast<object>().ToList();
            if (items == null || ItemTemplate == null || Position < 0 || Position >= items.Count)
            {
                Content = null;
                return;
            }

            var item = items[Position];
            var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
            var content = template.CreateContent();
            var view = content is ViewCell cell ? cell.View : (View)content;
            if (content is ViewCell viewCell)
            {
                viewCell.BindingContext = item;
            }

            view.BindingContext = item;
            Content = view;
        }
    }
}
