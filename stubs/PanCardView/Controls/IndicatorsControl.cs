// Stand-in for CardsView (assembly PanCardView): the row of dots under a carousel; it follows the carousel set as its binding context and draws nothing.
using Xamarin.Forms;

namespace PanCardView.Controls
{
    public class IndicatorsControl : StackLayout
    {
        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(IndicatorsControl), 0, BindingMode.TwoWay);

        public static readonly BindableProperty ItemsCountProperty =
            BindableProperty.Create(nameof(ItemsCount), typeof(int), typeof(IndicatorsControl), 0,
                propertyChanged: (bindable, oldValue, newValue) => ((IndicatorsControl)bindable).UpdateVisibility());

        public static readonly BindableProperty HidesForSingleIndicatorProperty =
            BindableProperty.Create(nameof(HidesForSingleIndicator), typeof(bool), typeof(IndicatorsControl), true,
                propertyChanged: (bindable, oldValue, newValue) => ((IndicatorsControl)bindable).UpdateVisibility());

        /// <summary>
        /// Stored only: this stub creates no indicator views, so taps and the two indicator styles
        /// below have no effect, unlike PanCardView, which draws one indicator per item and moves
        /// the selection when one is tapped while this is enabled.
        /// </summary>
        public static readonly BindableProperty IsTapToNavigateEnabledProperty =
            BindableProperty.Create(nameof(IsTapToNavigateEnabled), typeof(bool), typeof(IndicatorsControl), false);

        public static readonly BindableProperty SelectedIndicatorStyleProperty =
            BindableProperty.Create(nameof(SelectedIndicatorStyle), typeof(Style), typeof(IndicatorsControl), null);

        public static readonly BindableProperty UnselectedIndicatorStyleProperty =
            BindableProperty.Create(nameof(UnselectedIndicatorStyle), typeof(Style), typeof(IndicatorsControl), null);

        /// <summary>
        /// Follows the carousel given as binding context: its selected index and item count.
        /// </summary>
        public IndicatorsControl()
        {
            SetBinding(SelectedIndexProperty, new Binding(nameof(CarouselView.SelectedIndex)));
            SetBinding(ItemsCountProperty, new Binding(nameof(CarouselView.ItemsCount)));
        }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public int ItemsCount
        {
            get => (int)GetValue(ItemsCountProperty);
            set => SetValue(ItemsCountProperty, value);
        }

        public bool HidesForSingleIndicator
        {
            get => (bool)GetValue(HidesForSingleIndicatorProperty);
            set => SetValue(HidesForSingleIndicatorProperty, value);
        }

        public bool IsTapToNavigateEnabled
        {
            get => (bool)GetValue(IsTapToNavigateEnabledProperty);
            set => SetValue(IsTapToNavigateEnabledProperty, value);
        }

        public Style SelectedIndicatorStyle
        {
            get => (Style)GetValue(SelectedIndicatorStyleProperty);
            set => SetValue(SelectedIndicatorStyleProperty, value);
        }

        public Style UnselectedIndicatorStyle
        {
            get => (Style)GetValue(UnselectedIndicatorStyleProperty);
            set => SetValue(UnselectedIndicatorStyleProperty, value);
        }

        private void UpdateVisibility() => IsVisible = !(HidesForSingleIndicator && ItemsCount <= 1);
    }
}
