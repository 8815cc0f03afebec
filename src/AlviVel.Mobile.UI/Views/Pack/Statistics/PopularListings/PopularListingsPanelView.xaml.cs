/*
 * A reusable panel view whose layout comes from its compiled XAML and whose look is set by its
 * parent through five bindable properties: a separator image, plus background and text colors for
 * ordinary and highlighted items. Each CLR property reads and writes through its matching static
 * BindableProperty, so XAML bindings, styles and code setters all share one value store.
 */
using AlviVel.Mobile.UI.PageModels.Pack.Statistics.Panels.PopularListing;
using AlviVel.Mobile.UI.Services.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Pack.Statistics.PopularListings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopularListingsPanelView : ContentView
    {
        /// <summary>
        /// Defaults to null until a parent sets it, and OneWay mode sends changes only from the
        /// binding source into this view.
        /// </summary>
        public static BindableProperty SeparatorImageSourceProperty = BindablePropertyCreator.Create<PopularListingsPanelView, ImageSource>(self => self.SeparatorImageSource, null, BindingMode.OneWay);

        /// <summary>
        /// Both ordinary-item colors start at default(Color) until the parent supplies values.
        /// </summary>
        public static BindableProperty ItemBackgroundColorProperty = BindablePropertyCreator.Create<PopularListingsPanelView, Color>(self => self.ItemBackgroundColor, default(Color), BindingMode.OneWay);
        public static BindableProperty ItemTextColorProperty = BindablePropertyCreator.Create<PopularListingsPanelView, Color>(self => self.ItemTextColor, default(Color), BindingMode.OneWay);
        /// <summary>
        /// The highlighted pair is kept apart from the ordinary pair so a highlighted item can be
        /// colored on its own.
        /// </summary>
        public static BindableProperty HighlightedItemBackgroundColorProperty = BindablePropertyCreator.Create<PopularListingsPanelView, Color>(self => self.HighlightedItemBackgroundColor, default(Color), BindingMode.OneWay);
        public static BindableProperty HighlightedItemTextColorProperty = BindablePropertyCreator.Create<PopularListingsPanelView, Color>(self => self.HighlightedItemTextColor, default(Color), BindingMode.OneWay);

        public PopularListingsPanelView()
        {
            // Loads the compiled XAML and builds its elements, so it must run before the view is
            // shown.
            InitializeComponent();
        }

        /// <summary>
        /// The getter casts the stored object, so only an ImageSource or null may be stored here.
        /// </summary>
        public ImageSource SeparatorImageSource
        {
            get => (ImageSource)GetValue(SeparatorImageSourceProperty);
            set => SetValue(SeparatorImageSourceProperty, value);
        }

        public Color ItemTextColor
        {
            get => (Color)GetValue(ItemTextColorProperty);
            set => SetValue(ItemTextColorProperty, value);
        }
        
        public Color HighlightedItemBackgroundColor
        {
            get => (Color)GetValue(HighlightedItemBackgroundColorProperty);
            set => SetValue(HighlightedItemBackgroundColorProperty, value);
        }

        public Color HighlightedItemTextColor
        {
            get => (Color)GetValue(HighlightedItemTextColorProperty);
            set => SetValue(HighlightedItemTextColorProperty, value);
        }
        
        public Color ItemBackgroundColor
        {
            get => (Color)GetValue(ItemBackgroundColorProperty);
            set => SetValue(ItemBackgroundColorProperty, value);
        }
    }
}
