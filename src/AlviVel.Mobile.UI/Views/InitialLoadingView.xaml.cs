/*
 * Code-behind for a content view whose XAML layout is compiled ahead and loaded by its
 * constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InitialLoadingView : ContentView
    {
        public InitialLoadingView()
        {
            InitializeComponent();
        }
    }
}
