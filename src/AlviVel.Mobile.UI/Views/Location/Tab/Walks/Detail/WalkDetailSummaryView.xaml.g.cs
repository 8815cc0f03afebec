using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Location.Tab.Walks.Detail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WalkDetailSummaryView : ContentView
    {
        public WalkDetailSummaryView()
        {
            InitializeComponent();
        }
    }
}
