/*
 * Code-behind for a content view whose layout comes entirely from its compiled XAML.
 */
using AlviVel.Mobile.UI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Life.Ledger
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MonthHeadingView : ContentView
    {
        public MonthHeadingView()
        {
            // Builds the elements declared in the XAML; without it the view shows nothing.
            InitializeComponent();
        }
    }
}
