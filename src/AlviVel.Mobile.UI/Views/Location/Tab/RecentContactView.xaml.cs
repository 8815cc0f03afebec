/*
 * Code-behind for a Xamarin.Forms view whose layout is defined in its compiled XAML.
 */
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Location.Tab
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecentContactView : ContentView
    {
        public RecentContactView()
        {
            // Builds the XAML-declared child elements; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
