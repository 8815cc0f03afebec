/*
 * Code-behind for a Xamarin.Forms content view that loads its compiled XAML and exposes a string
 * Text property backed by a bindable property, so XAML bindings can set it.
 */
using AlviVel.Mobile.UI.Services.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.UI.Resources;

namespace AlviVel.Mobile.UI.Views.Insurance.MainTab
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExcludedBreedView : ContentView
    {
        public static readonly BindableProperty TextProperty = BindablePropertyCreator.Create<TooYoungView, string>(self => self.Text, null, BindingMode.TwoWay);

        public ExcludedBreedView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads and writes go through TextProperty, so values set by bindings and values set in
        /// code share one store.
        /// </summary>
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }
    }
}
