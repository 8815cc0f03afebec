/*
 * Lays a right-aligned white spinner over a view supplied by the caller, both in one grid cell.
 * InnerView is copied into a private ContentView by its change callback. IsLoading toggles both
 * the spinner's visibility and that wrapper's InputTransparent, so taps on the inner view are
 * ignored while loading.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Library
{
    /// <summary>
    /// Shows InnerView, with a spinner over it and taps blocked while IsLoading.
    /// </summary>
    public class IconButtonLoadingView : ContentView
    {
        public static readonly BindableProperty InnerViewProperty = BindableProperty.Create(
            nameof(InnerView), typeof(View), typeof(IconButtonLoadingView), null,
            propertyChanged: (bindable, oldValue, newValue) => ((IconButtonLoadingView)bindable)._inner.Content = (View)newValue);

        public static readonly BindableProperty IsLoadingProperty = BindableProperty.Create(
            nameof(IsLoading), typeof(bool), typeof(IconButtonLoadingView), false,
            propertyChanged: (bindable, oldValue, newValue) => ((IconButtonLoadingView)bindable).UpdateLoading());

        /// <summary>
        /// Holds whatever InnerView is set to. Making this wrapper input-transparent blocks taps on
        /// its content without touching the content itself.
        /// </summary>
        private readonly ContentView _inner = new ContentView();
        private readonly ActivityIndicator _spinner = new ActivityIndicator
        {
            IsRunning = true,
            IsVisible = false,
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.Center,
            Margin = new Thickness(0, 0, 15, 0),
            Color = Color.White
        };

        public IconButtonLoadingView()
        {
            Content = new Grid { Children = { _inner, _spinner } };
        }

        public View InnerView
        {
            get => (View)GetValue(InnerViewProperty);
            set => SetValue(InnerViewProperty, value);
        }

        public bool IsLoading
        {
            get => (bool)GetValue(IsLoadingProperty);
            set => SetValue(IsLoadingProperty, value);
        }

        private void UpdateLoading()
        {
            _spinner.IsVisible = IsLoading;
            // Uses InputTransparent rather than IsEnabled, so the inner view keeps its enabled
            // look while loading.
            _inner.InputTransparent = IsLoading;
        }
    }
}
