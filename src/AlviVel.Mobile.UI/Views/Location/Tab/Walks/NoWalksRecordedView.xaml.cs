/*
 * Code-behind for a content view whose XAML is compiled at build time; it adds no logic of its
 * own.
 */
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Location.Tab.Walks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoWalksRecordedView : ContentView
    {
        public NoWalksRecordedView()
        {
            // Builds the elements declared in the markup.
            InitializeComponent();
        }
    }
}
