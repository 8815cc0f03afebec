/*
 * Xamarin.Forms content view whose contents come entirely from its XAML markup, compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Insurance.MainTab
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UnknownStatusView : ContentView
    {
        public UnknownStatusView()
        {
            // Creates the child elements declared in the XAML and attaches them to this view.
            InitializeComponent();
        }
    }
}
