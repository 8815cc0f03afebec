/*
 * Code-behind for a content view that adds no logic beyond loading its compiled XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Brand = AlviVel.Mobile.Theme.Brand;

namespace AlviVel.Mobile.Views.Points
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PointsTransactionMonthHeaderView : ContentView
    {
        public PointsTransactionMonthHeaderView()
        {
            // Without this call, none of the markup-defined content is created.
            InitializeComponent();
        }
    }
}
