/*
 * Xamarin.Forms content view whose layout comes from XAML compiled at build time; the constructor
 * only loads it.
 */
using AlviVel.Mobile.UI.PageModels.Dogs.Location.Walks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Location.Tab.Walks.Detail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivityDuringWalkView : ContentView
    {
        public ActivityDuringWalkView()
        {
            // Builds the XAML-declared controls; named elements are null until this call.
            InitializeComponent();
        }
    }
}
