/*
 * Shows a sequence of table line items as rows stacked in a bindable layout, each built from one
 * item template. Setting ItemsSource passes the sequence straight to the inner stack. The stack
 * creates one row per item, with that item as the row's binding context.
 */
using System.Collections;
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;
using SegmentedLabelControl = AlviVel.Mobile.UI.Controls.SegmentedLabel.SegmentedLabel;

namespace AlviVel.Mobile.UI.Views.Insurance
{
    /// <summary>
    /// A three-column table of table line items: names on the left, then the value and the compared
    /// value, with a line between rows.
    /// </summary>
    public class ComparisonTable : ContentView
    {
        /// <summary>
        /// This callback is the only link to the inner stack, so the rows follow each new
        /// ItemsSource assignment.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            nameof(ItemsSource), typeof(IEnumerable), typeof(ComparisonTable), null,
            propertyChanged: (bindable, oldValue, newValue) => BindableLayout.SetItemsSource(((ComparisonTable)bindable)._stack, (IEnumerable)newValue));

        private readonly StackLayout _stack = new StackLayout { Spacing = 0 };

        public ComparisonTable()
        {
            // The template reads Name, Value, ComparisonValue and Key from each item by property
            // name.
            BindableLayout.SetItemTemplate(_stack, new DataTemplate(() =>
            {
                var name = new CustomLabel { FontFamily = Brand.UbuntuRegular, TextColor = TextColours.NormalText, VerticalTextAlignment = TextAlignment.Center };
                name.SetBinding(Label.TextProperty, nameof(TableLineItem.Name));

                var value = new SegmentedLabelControl { FontFamily = Brand.UbuntuRegular, TextColor = TextColours.NormalText, HorizontalTextAlignment = TextAlignment.End, VerticalTextAlignment = TextAlignment.Center };
                value.SetBinding(SegmentedLabelControl.SegmentedStringProperty, nameof(TableLineItem.Value));

                var comparisonValue = new SegmentedLabelControl { FontFamily = Brand.UbuntuRegular, TextColor = TextColours.NormalText, HorizontalTextAlignment = TextAlignment.End, VerticalTextAlignment = TextAlignment.Center };
                comparisonValue.SetBinding(SegmentedLabelControl.SegmentedStringProperty, nameof(TableLineItem.ComparisonValue));

                // Star widths 3:2:2 give the name 3/7 of the width left after spacing and each
                // value 2/7; with 70 units free, that is 30, 20 and 20.
                var grid = new Grid
                {
                    Padding = new Thickness(0, 10),
                    ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) }, new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) }, new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) } }
                };
                grid.Children.Add(name, 0, 0);
                grid.Children.Add(value, 1, 0);
                grid.Children.Add(comparisonValue, 2, 0);

                // The 1-unit light grey BoxView under each grid draws the separator, so the last
                // row has one below it too.
                var row = new StackLayout
                {
                    Spacing = 0,
                    Children = { grid, new BoxView { HeightRequest = 1, Color = Colours.LightGrey } }
                };
                // Each row's AutomationId is the item's Key, so rows can be told apart by key.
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
