/*
 * Code-behind for a Xamarin.Forms content view whose constructor only loads the view's compiled
 * XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.UI.Resources;

namespace AlviVel.Mobile.UI.Views.Insurance.MainTab
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeclinedToQuoteView : ContentView
    {
        public DeclinedToQuoteView()
        {
            InitializeComponent();
        }
    }
}
