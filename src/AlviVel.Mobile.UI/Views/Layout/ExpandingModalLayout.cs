/*
 * Lays a modal out as a one-column grid of three rows. The heading and bottom rows size to their
 * content, and the body row takes whatever height is left. Each content property's change callback
 * passes the old and new view to SetPart along with its row, so setting a property swaps that
 * row's child in place.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Layout
{
    /// <summary>
    /// A modal's content in three parts: the heading at the top, the body taking the space left,
    /// and the bottom content (usually buttons) at the foot.
    /// </summary>
    public class ExpandingModalLayout : Grid
    {
        public static readonly BindableProperty HeadingContentProperty = BindableProperty.Create(
            nameof(HeadingContent),
            typeof(View),
            typeof(ExpandingModalLayout),
            null,
            propertyChanged: (bindable, oldValue, newValue) => ((ExpandingModalLayout)bindable).SetPart((View)oldValue, (View)newValue, 0));

        public static readonly BindableProperty BodyContentProperty = BindableProperty.Create(
            nameof(BodyContent),
            typeof(View),
            typeof(ExpandingModalLayout),
            null,
            propertyChanged: (bindable, oldValue, newValue) => ((ExpandingModalLayout)bindable).SetPart((View)oldValue, (View)newValue, 1));

        public static readonly BindableProperty BottomContentProperty = BindableProperty.Create(
            nameof(BottomContent),
            typeof(View),
            typeof(ExpandingModalLayout),
            null,
            propertyChanged: (bindable, oldValue, newValue) => ((ExpandingModalLayout)bindable).SetPart((View)oldValue, (View)newValue, 2));

        public ExpandingModalLayout()
        {
            // Zero spacing lets the three parts sit flush, leaving any gaps to the views placed in
            // them.
            RowSpacing = 0;
            ColumnSpacing = 0;
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        }

        public View HeadingContent
        {
            get => (View)GetValue(HeadingContentProperty);
            set => SetValue(HeadingContentProperty, value);
        }

        public View BodyContent
        {
            get => (View)GetValue(BodyContentProperty);
            set => SetValue(BodyContentProperty, value);
        }

        public View BottomContent
        {
            get => (View)GetValue(BottomContentProperty);
            set => SetValue(BottomContentProperty, value);
        }

        /// <summary>
        /// Removes the old view before adding the new one at column 0 of the given row. For
        /// example, setting BodyContent from A to B removes A and adds B in row 1, while setting it
        /// to null only removes A and leaves the row empty.
        /// </summary>
        private void SetPart(View oldView, View newView, int row)
        {
            if (oldView != null)
            {
                Children.Remove(oldView);
            }

            if (newView != null)
            {
                Children.Add(newView, 0, row);
            }
        }
    }
}
