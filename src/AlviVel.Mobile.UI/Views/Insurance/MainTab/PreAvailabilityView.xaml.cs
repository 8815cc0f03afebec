/*
 * A Xamarin.Forms content view, built from its XAML compiled at build time, that exposes one
 * bindable ICommand, FindOutMoreCommand, so a containing page can bind a command to it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Insurance.MainTab
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreAvailabilityView : ContentView
    {
        /// <summary>
        /// The shared helper registers the property from a lambda that selects FindOutMoreCommand.
        /// </summary>
        public static readonly BindableProperty FindOutMoreCommandProperty = Services.Helpers.BindablePropertyCreator.Create<PreAvailabilityView, System.Windows.Input.ICommand>(self => self.FindOutMoreCommand);

        public PreAvailabilityView()
        {
            // Loads the compiled XAML markup.
            InitializeComponent();
        }

        public System.Windows.Input.ICommand FindOutMoreCommand
        {
            get
            {
                // Values are read from the bindable property store, not a backing field, so values
                // set by bindings are seen here.
                return (System.Windows.Input.ICommand) this.GetValue(PreAvailabilityView.FindOutMoreCommandProperty);
            }
            set
            {
                this.SetValue(PreAvailabilityView.FindOutMoreCommandProperty, value);
            }
        }
    }
}
