/*
 * Declares a content view that exposes an image, a background colour and a retry command as
 * bindable properties, so the page hosting it can set or bind them. Each CLR property below only
 * forwards to GetValue or SetValue on its own BindableProperty, and the constructor loads the
 * compiled XAML that defines the view's content.
 */
using System.Windows.Input;
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OfflineView : ContentView
    {
        /// <summary>
        /// Registered through the shared helper with a lambda that selects the wrapper property, so
        /// no string property name is written here.
        /// </summary>
        public static readonly BindableProperty RetryCommandProperty =
            BindablePropertyCreator.Create<OfflineView, ICommand>(o => o.RetryCommand);

        /// <summary>
        /// Unlike the retry command, this registration passes the helper a second argument, an
        /// image path.
        /// </summary>
        public static readonly BindableProperty ImageSourceProperty =
            BindablePropertyCreator.Create<OfflineView, ImageSource>(o => o.ImageSource, "Patch/patch_unhappy_large_circle.png");

        public static readonly BindableProperty OfflineBackgroundColorProperty =
            BindablePropertyCreator.Create<OfflineView, Color>(o => o.OfflineBackgroundColor, Brand.BackgroundGrey);

        public OfflineView()
        {
            // This call must run before anything uses the children defined in the XAML.
            InitializeComponent();
        }

        public ImageSource ImageSource
        {
            // GetValue returns object, so this cast assumes the stored value is an ImageSource.
            get => (ImageSource) GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }

        public Color OfflineBackgroundColor
        {
            get => (Color) GetValue(OfflineBackgroundColorProperty);
            set => SetValue(OfflineBackgroundColorProperty, value);
        }

        public ICommand RetryCommand
        {
            get => (ICommand) GetValue(RetryCommandProperty);
            set => SetValue(RetryCommandProperty, value);
        }
    }
}
