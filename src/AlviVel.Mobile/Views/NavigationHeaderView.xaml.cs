/*
 * A fixed-height header bar whose title label and left and right content slots, created by the
 * companion XAML, are filled from three bindable properties. Each property's change callback
 * copies the new value into its matching child. The side slots are shown only once a View arrives.
 * Values of the wrong type, null included, are ignored, so clearing a property leaves the previous
 * title, content and visibility in place.
 */
using AlviVel.Mobile.Resources;
using AlviVel.Mobile.Theme;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Label = Xamarin.Forms.Label;
using View = Xamarin.Forms.View;

namespace AlviVel.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NavigationHeaderView : ContentView
    {
        public NavigationHeaderView()
        {
            // This creates TitleLabel, LeftContentView and RightContentView, which the static
            // change callbacks below write into, so it must run before any of these properties is
            // set.
            InitializeComponent();

            HeightRequest = 50;
            HorizontalOptions = LayoutOptions.FillAndExpand;
        }

        /// <summary>
        /// The default is null, so the title label keeps whatever text the XAML gave it until a
        /// string is assigned.
        /// </summary>
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(NavigationHeaderView), null, BindingMode.OneWay, null, OnTitleChanged);

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        private static void OnTitleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // A null or non-string value returns early, so setting Title to null does not blank
            // the label.
            if (!(newValue is string title)) return;
            var instance = (NavigationHeaderView)bindable;
            instance.TitleLabel.Text = title;
        }

        public static readonly BindableProperty LeftViewProperty = BindableProperty.Create(nameof(LeftView), typeof(View), typeof(NavigationHeaderView), null, BindingMode.OneWay, null, OnLeftViewChanged);

        public View LeftView
        {
            get => (View)GetValue(LeftViewProperty);
            set => SetValue(LeftViewProperty, value);
        }

        private static void OnLeftViewChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(newValue is View view)) return;
            var instance = (NavigationHeaderView)bindable;
            // Visibility is switched on here and nothing in this class switches it off again, so a
            // slot stays visible after its view is first set.
            instance.LeftContentView.IsVisible = true;
            instance.LeftContentView.Content = view;
        }

        public static readonly BindableProperty RightViewProperty = BindableProperty.Create(nameof(RightView), typeof(View), typeof(NavigationHeaderView), null, BindingMode.OneWay, null, OnRightViewChanged);

        public View RightView
        {
            get => (View)GetValue(RightViewProperty);
            set => SetValue(RightViewProperty, value);
        }

        private static void OnRightViewChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // This mirrors the left slot: null is ignored, and any View makes RightContentView
            // visible and replaces its content.
            if (!(newValue is View view)) return;
            var instance = (NavigationHeaderView)bindable;
            instance.RightContentView.IsVisible = true;
            instance.RightContentView.Content = view;
        }
    }
}
