/*
 * A preset ListView whose cells are built in code. Each row is a white label bound to the item's
 * DisplayText, and a data trigger switches it to the bold font while the item's IsSelected is
 * true. Items need both properties for rows to show text and highlight.
 */
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Library
{
    /// <summary>
    /// A list on the orange background whose rows show each item's DisplayText in white, the
    /// selected row in bold.
    /// </summary>
    public class OrangeListView : ListView
    {
        /// <summary>
        /// RecycleElement reuses cells as rows scroll, so each label must take all its state from
        /// bindings, as this template does.
        /// </summary>
        public OrangeListView() : base(ListViewCachingStrategy.RecycleElement)
        {
            BackgroundColor = Color.Transparent;
            SeparatorColor = Colours.White;
            HasUnevenRows = true;
            ItemTemplate = new DataTemplate(() =>
            {
                var label = new CustomLabel
                {
                    FontFamily = Brand.UbuntuRegular,
                    TextColor = Colours.White,
                    VerticalTextAlignment = TextAlignment.Center,
                    Margin = new Thickness(15, 12)
                };
                label.SetBinding(Label.TextProperty, "DisplayText");
                // The trigger drops back to the regular font when IsSelected turns false. The
                // highlight follows the item only if the item raises change notifications for it.
                var selectedTrigger = new DataTrigger(typeof(Label)) { Binding = new Binding("IsSelected"), Value = true };
                selectedTrigger.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = Brand.UbuntuBold });
                label.Triggers.Add(selectedTrigger);
                return new ViewCell { View = label };
            });
        }
    }
}
