/*
 * Code-behind for a content view whose layout comes from its XAML, which is compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Brand = AlviVel.Mobile.Theme.Brand;

namespace AlviVel.Mobile.Views.Points
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PointsTransactionDayView : ContentView
    {
        public PointsTransactionDayView()
        {
            // Creates the children and named fields defined in the markup.
            InitializeComponent();
        }
    }
}
