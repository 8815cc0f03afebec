/*
 * Code-behind for a content view whose layout is defined in XAML and compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Summary.Activity
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivitySummaryErrorView : ContentView
    {
        public ActivitySummaryErrorView()
        {
            // Builds the XAML layout; named child elements stay null until this runs.
            InitializeComponent();
        }
    }
}
