/*
 * Shows a vertical list that BindableLayout builds from ItemsSource, with one row per item: a bold
 * name above its value. The item template binds each row to the item itself and reads Name, Value
 * and Key from it, so the items need those properties.
 */
using System.Collections;
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;
using SegmentedLabelControl = AlviVel.Mobile.UI.Controls.SegmentedLabel.SegmentedLabel;

namespace AlviVel.Mobile.UI.Views.Insurance
{
    /// <summary>
    /// A list of table line items, each its name above its value.
    /// </summary>
    public class LineItemList : ContentView
    {
        /// <summary>
        /// Setting ItemsSource hands the collection to the inner stack's BindableLayout, which
        /// builds the rows from the template.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            nameof(ItemsSource), typeof(IEnumerable), typeof(LineItemList), null,
            propertyChanged: (bindable, oldValue, newValue) => BindableLayout.SetItemsSource(((LineItemList)bindable)._stack, (IEnumerable)newValue));

        /// <summary>
        /// Created by the field initializer, so it exists before any ItemsSource change callback
        /// can reach it.
        /// </summary>
        private readonly StackLayout _stack = new StackLayout { Spacing = 12 };

        public LineItemList()
        {
            BindableLayout.SetItemTemplate(_stack, new DataTemplate(() =>
            {
                var name = new CustomLabel { FontFamily = Brand.UbuntuBold, TextColor = TextColours.NormalText };
                name.SetBinding(Label.TextProperty, nameof(TableLineItem.Name));

                var value = new SegmentedLabelControl { FontFamily = Brand.UbuntuRegular, TextColor = TextColours.NormalText };
                value.SetBinding(SegmentedLabelControl.SegmentedStringProperty, nameof(TableLineItem.Value));

                var row = new StackLayout { Spacing = 2, Children = { name, value } };
                // Each row takes its item's Key as its AutomationId, so rows have distinct ids
                // when their keys differ.
                row.SetBinding(AutomationIdProperty, nameof(TableLineItem.Key));
                return row;
            }));
            Content = _stack;
        }

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }
    }
}
