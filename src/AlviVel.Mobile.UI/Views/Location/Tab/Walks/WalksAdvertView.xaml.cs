/*
 * Pairs a XAML-declared content view, compiled at build time, with code-behind that holds no
 * logic.
 */
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Location.Tab.Walks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WalksAdvertView : ContentView
    {
        public WalksAdvertView()
        {
            // Without this call the view shows no content.
            InitializeComponent();
        }
    }
}
