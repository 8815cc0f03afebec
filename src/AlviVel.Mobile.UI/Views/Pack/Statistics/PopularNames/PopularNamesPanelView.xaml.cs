/*
 * Code-behind for a XAML panel view, compiled at build time, that only loads its declared layout.
 */
using AlviVel.Mobile.UI.PageModels.Pack.Statistics.Panels.PopularListing;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Pack.Statistics.PopularNames
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopularNamesPanelView
    {
        public PopularNamesPanelView()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
