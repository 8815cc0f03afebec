/*
 * A XAML-compiled content view whose Text value is stored through a bindable property, so XAML
 * bindings and styles can set it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Insurance.MainTab
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TooOldView : ContentView
    {
        public TooOldView()
        {
            InitializeComponent();
        }

        public static readonly BindableProperty TextProperty = AlviVel.Mobile.UI.Services.Helpers.BindablePropertyCreator.Create<TooYoungView, string>(self => self.Text);

        /// <summary>
        /// Holds no field of its own; every read and write goes through TextProperty.
        /// </summary>
        public string Text {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }
    }
}
