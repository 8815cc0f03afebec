/*
 * Shows an error message inside a Xamarin.Forms view: setting the bindable ErrorMessage property,
 * directly or through a binding, fires a change callback that copies the text into the MessageText
 * element that InitializeComponent creates.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ErrorView : ContentView
    {
        public ErrorView()
        {
            InitializeComponent();
        }

        public static readonly BindableProperty ErrorMessageProperty =
            BindableProperty.Create("ErrorMessage", typeof(string), typeof(ErrorView), "", BindingMode.OneWay,
                propertyChanged: OnErrorMessageChanged);

        public string ErrorMessage
        {
            get => (string)GetValue(ErrorMessageProperty);
            set => SetValue(ErrorMessageProperty, value);
        }
        private static void OnErrorMessageChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // A null value fails this check, so clearing the property to null leaves the previous
            // message showing.
            if (!(newValue is string))
            {
                return;
            }

            var errorView = (ErrorView) bindable;
            errorView.MessageText.Text = (string) newValue;
        }
    }
}
