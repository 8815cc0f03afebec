/*
 * A reusable failure panel that exposes its heading text and retry command as bindable properties,
 * so a host page can set or bind them.
 */
using AlviVel.Mobile.UI.Services.Helpers;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Location.FindMyDog
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FailureView : ContentView
    {
        /// <summary>
        /// Each field is built from a lambda naming its matching property, and the wrappers below
        /// read and write through these fields.
        /// </summary>
        public static BindableProperty ErrorHeadingProperty = BindablePropertyCreator.Create<FailureView, string>(self => self.ErrorHeading);
        public static BindableProperty TryAgainCommandProperty = BindablePropertyCreator.Create<FailureView, ICommand>(self => self.TryAgainCommand);

        public FailureView()
        {
            // Loads the compiled XAML layout.
            InitializeComponent();
        }

        public string ErrorHeading
        {
            get { return (string)GetValue(ErrorHeadingProperty); }
            set { SetValue(ErrorHeadingProperty, value); }
        }

        public ICommand TryAgainCommand
        {
            get { return (ICommand)GetValue(TryAgainCommandProperty); }
            set { SetValue(TryAgainCommandProperty, value); }
        }
    }
}
