/*
 * Content view with no logic of its own; its constructor only loads the compiled XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Insurance.MainTab
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UnableToQuoteView : ContentView
    {
        public UnableToQuoteView()
        {
            InitializeComponent();
        }
    }
}
