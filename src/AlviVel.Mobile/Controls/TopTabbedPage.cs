using Xamarin.Forms;

namespace AlviVel.Mobile.Controls
{
    /// <summary>
    /// Tabbed page whose tab bar sits at the top. The selected tab's text colour is passed on to
    /// the stock SelectedTabColor, so the standard renderers show it.
    /// </summary>
    public class TopTabbedPage : TabbedPage
    {
        public static readonly BindableProperty BarTextSelectedColorProperty = BindableProperty.Create(
            nameof(BarTextSelectedColor),
            typeof(Color),
            typeof(TopTabbedPage),
            Color.Default,
            propertyChanged: (bindable, oldValue, newValue) => ((TopTabbedPage)bindable).SelectedTabColor = (Color)newValue);

        public Color BarTextSelectedColor
        {
            get => (Color)GetValue(BarTextSelectedColorProperty);
            set => SetValue(BarTextSelectedColorProperty, value);
        }

        /// <summary>
        /// Shows the child at the given index; an index with no child leaves the current tab.
        /// </summary>
        public void ChangeSelectedTab(int tabIndex)
        {
            if (tabIndex >= 0 && tabIndex < Children.Count)
            {
                CurrentPage = Children[tabIndex];
            }
        }
    }
}
