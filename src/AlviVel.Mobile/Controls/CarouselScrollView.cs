/*
 * Horizontal scroll view that lays its views side by side in one stack with no spacing, each one
 * full-screen wide, and keeps a selected index. The views come from an observable ItemsSource
 * collection. When that collection changes or is replaced, the stack is cleared and rebuilt from
 * it. The selected index is saved just before ItemsSource is replaced and is restored after the
 * rebuild. Every change to SelectedIndex raises SelectedIndexChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Services.Device;
using Xamarin.Forms;

namespace AlviVel.Mobile.Controls
{
    public class CarouselScrollView : ScrollView
    {
        /// <summary>
        /// The scroll view's only content. Its children are the non-null views from ItemsSource, in
        /// the same order.
        /// </summary>
        readonly StackLayout _stack;

        /// <summary>
        /// Copy of SelectedIndex taken in ItemsSourceChanging and written back in
        /// ItemsSourceChanged.
        /// </summary>
        int _selectedIndex;
        bool _layingOutChildren;

        #region SelectedIndexProperty

        /// <summary>
        /// Two-way by default, so a bound view model sees index changes. The change callback
        /// forwards to SelectedIndexChanged.
        /// </summary>
        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create<CarouselScrollView, int>(
                carousel => carousel.SelectedIndex,
                default(int),
                BindingMode.TwoWay,
                null,
                (bindable, oldValue, newValue) =>
                {
                    var carousel = (CarouselScrollView)bindable;
                    carousel.OnSelectedIndexChanged();
                });

        public event EventHandler SelectedIndexChanged;

        public CarouselScrollView()
        {
            Orientation = ScrollOrientation.Horizontal;

            // Must be created before ItemsSource is assigned below, because that assignment calls
            // ItemsSourceChanged, which clears this stack.
            _stack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };

            // Assigning ItemsSource runs the changing and changed callbacks once, on an empty
            // collection. After that, each add, remove or reset on this collection rebuilds the
            // stack through the handler below.
            ItemsSource = new ObservableCollection<View>();
            ItemsSource.CollectionChanged += (sender, e) => { ItemsSourceChanged(); };

            Content = _stack;
        }

        public IEnumerable<View> Children => _stack.Children;

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            base.LayoutChildren(x, y, width, height);

            // Setting WidthRequest can trigger a nested layout pass that comes back here. The flag
            // makes that nested call return after the base layout instead of looping.
            if (_layingOutChildren)
                return;

            _layingOutChildren = true;
            foreach (var child in Children)
            {
                // Stretches every child to the viewport width, so each child fills exactly one
                // page of the scroll.
                child.WidthRequest = width;
            }

            _layingOutChildren = false;
        }

      public int SelectedIndex
        {
            get => ((int)GetValue(SelectedIndexProperty));
            set => SetValue(SelectedIndexProperty, value);
        }

        void OnSelectedIndexChanged()
        {
            SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion
        #region ItemsSourceProperty

        // Public Bindable Properties
        public static readonly BindableProperty ItemsSourceProperty =
        BindableProperty.Create<CarouselScrollView, IEnumerable<View>>(
            view => view.ItemsSource, null, BindingMode.OneWay, null,
            (bindableObject, oldValue, newValue) =>
                ((CarouselScrollView)bindableObject).ItemsSourceChanged(),
            (bindableObject, oldValue, newValue) =>
                ((CarouselScrollView)bindableObject).ItemsSourceChanging());

        public ObservableCollection<View> ItemsSource
        {
            get => ((ObservableCollection<View>)GetValue(ItemsSourceProperty));
            set => SetValue(ItemsSourceProperty, value);
        }

        void ItemsSourceChanging()
        {
            // Runs before the new value is stored, so SelectedIndex still belongs to the old
            // collection. When there is no old collection, there is nothing to keep.
            if (ItemsSource == null)
                return;

            _selectedIndex = SelectedIndex;
        }

        void ItemsSourceChanged()
        {
            // Rebuilds from scratch. The stack is always emptied first, and a null ItemsSource
            // leaves it empty.
            _stack.Children.Clear();
            if (ItemsSource == null)
                return;
            foreach (var view in ItemsSource)
            {
                if (view == null)
                {
                    continue;
                }

                // Each view's width is the display width divided by its scale. For example, a
                // Width of 1080 with a Scale of 3 gives 360.
                var display = AlviVelIoC.Resolve<IDisplay>();
                view.WidthRequest = display.Width / display.Scale;
                _stack.Children.Add(view);
            }
            // 0 is the default index, so only a positive saved index is written back.
            if (_selectedIndex > 0)
            {
                SelectedIndex = _selectedIndex;
            }
        }

        #endregion
    }
}
