/*
 * Implements a header control whose Title, LeftView and RightView bindable properties are copied
 * into child elements declared in its XAML: TitleLabel, LeftContentView and RightContentView. Each
 * change callback casts the bindable back to this control and writes the new value straight into
 * the matching child. Values of the wrong type, including null, are ignored, so earlier text or
 * content stays on screen.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Library.Navigation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NavigationHeaderView : ContentView
    {
        /// <summary>
        /// One-way with a null default; OnTitleChanged is the callback for value changes.
        /// </summary>
        public static readonly BindableProperty TitleProperty =
    BindableProperty.Create("Title", typeof(string),
        typeof(NavigationHeaderView), default(string),
        BindingMode.OneWay, null, OnTitleChanged);

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        static void OnTitleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Setting Title to null returns here, so the label keeps its last text.
            if (!(newValue is string newStringValue))
            {
                return;
            }

            var control = (NavigationHeaderView)bindable;
            control.TitleLabel.Text = newStringValue;
        }

        public static readonly BindableProperty LeftViewProperty =
    BindableProperty.Create("LeftView", typeof(View),
        typeof(NavigationHeaderView), default(View),
        BindingMode.OneWay, null, OnLeftViewChanged);

        public View LeftView
        {
            get => (View)GetValue(LeftViewProperty);
            set => SetValue(LeftViewProperty, value);
        }

        static void OnLeftViewChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(newValue is View newViewValue))
            {
                return;
            }

            var control = (NavigationHeaderView)bindable;
            // The left slot is shown once a view is assigned, and these callbacks never hide it
            // again, even if LeftView later becomes null.
            control.LeftContentView.IsVisible = true;
            control.LeftContentView.Content = newViewValue;
        }

        public static readonly BindableProperty RightViewProperty =
    BindableProperty.Create("RightView", typeof(View),
        typeof(NavigationHeaderView), default(View),
        BindingMode.OneWay, null, OnRightViewChanged);

        public View RightView
        {
            get => (View)GetValue(RightViewProperty);
            set => SetValue(RightViewProperty, value);
        }

        static void OnRightViewChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(newValue is View newViewValue))
            {
                return;
            }

            var control = (NavigationHeaderView)bindable;
            // Same handling as the left slot, applied to the right side.
            control.RightContentView.IsVisible = true;
            control.RightContentView.Content = newViewValue;
        }

        public NavigationHeaderView()
        {
            // Creates TitleLabel and the content views that the change callbacks write to.
            InitializeComponent();
		}
    }
}
